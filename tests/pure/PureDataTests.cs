/*
 * Exercises the data layer: JSON parsing, writing and reflection serialization, the Formular
 * expression evaluator under the default and a decimal-comma culture, HashCode and CRC32 hex
 * output, ByteWriter and ByteReader round trips, and the HashMap and UnorderedSet collections.
 * Each test builds its input, sends it through a write and read pair or a parse and evaluate step,
 * and checks the result or the exception thrown for bad input. The nested Holder and Sample
 * classes are the shapes the serializer writes and reads.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using pure.database;
using pure.database.kv;
using pure.refactor.serialize;
using pure.utils;
using pure.utils.fileTools;
using pure.utils.json;
using pure.utils.mathTools;
using Xunit;
using HashCode = pure.utils.mathTools.HashCode;

namespace tests.pure
{
    [Collection("pure")]
    public class PureDataTests
    {
        // JSON text parses to the node model and writes back
        [Fact]
        public void Json_ParsesAndWritesBack()
        {
            // Written without spaces so that the compact ToString must reproduce it exactly,
            // escaped quote and 1.5 included.
            const string text = "{\"name\":\"a\\\"b\",\"n\":1.5,\"ok\":true,\"list\":[1,2,{\"x\":null}]}";
            var node = Json.Parse(text);
            Assert.Equal("a\"b", (string)node["name"]);
            Assert.Equal(1.5, (double)node["n"]);
            Assert.True((bool)node["ok"]);
            Assert.Equal(3, node["list"].Count);
            Assert.True(node["list"][2]["x"].isNull);
            Assert.Equal(text, node.ToString());
            // ToString(2) may add layout, but parsing that and writing compactly again must give
            // back the same text.
            Assert.Equal(text, Json.Parse(node.ToString(2)).ToString());
        }

        /// <summary>
        /// Each case breaks a different rule: an unclosed object, an empty array element, a missing
        /// colon, a truncated literal and text after a complete value.
        /// </summary>
        [Theory]
        [InlineData("{\"a\":1")]
        [InlineData("[1,,2]")]
        [InlineData("{\"a\" 1}")]
        [InlineData("tru")]
        [InlineData("{} x")]
        public void Json_MalformedTextThrows(string text)
        {
            Assert.Throws<FormatException>(() => Json.Parse(text));
        }

        [Fact]
        public void Json_SerializerRoundTripsFieldsAndEngineValues()
        {
            // pos is an engine Vector3 and hash is a HashCode cast from an MD5, so both custom
            // value types must round trip beside plain fields and an int array.
            var src = new Sample { id = 7, name = "n", pos = new UnityEngine.Vector3(1, 2, 3), hash = (HashCode)MD5.HashData(new byte[] { 1 }), list = new[] { 4, 5 } };
            var node = JsonSerializer.ToJson(src, typeof(Sample));
            // The node goes to text and is parsed again before FromJson, so the text form is
            // tested, not only the node in memory.
            var back = (Sample)JsonSerializer.FromJson(Json.Parse(node.ToString()), typeof(Sample));
            Assert.Equal(7, back.id);
            Assert.Equal("n", back.name);
            Assert.Equal(src.pos, back.pos);
            Assert.Equal(src.hash, back.hash);
            Assert.Equal(new[] { 4, 5 }, back.list);
        }

        // an unsigned 64-bit field keeps its value and a null object field is left out, not a crash
        [Fact]
        public void Json_SerializerKeepsULongAndSkipsNullObjects()
        {
            var src = new Holder { big = 123456789012345UL, child = null };
            var node = JsonSerializer.ToJson(src, typeof(Holder));
            // A null child writes no key at all, and reading back leaves the missing field null.
            Assert.False(node.ContainsKey("child"));
            var back = (Holder)JsonSerializer.FromJson(Json.Parse(node.ToString()), typeof(Holder));
            Assert.Equal(123456789012345UL, back.big);
            Assert.Null(back.child);
        }

        public class Holder
        {
            public ulong big;
            public Sample child;
        }

        public class Sample
        {
            public int id;
            public string name;
            public UnityEngine.Vector3 pos;
            public HashCode hash;
            public int[] list;
        }

        // Formular evaluates and reports malformed expressions
        [Fact]
        public void Formular_EvaluatesAndReportsMalformed()
        {
            // 1+2*3 giving 7 rather than 9 shows multiplication binds tighter than addition; 2-3
            // checks a negative result.
            Assert.Equal(7d, Convert.ToDouble(Formular.Caculate("1+2*3")));
            Assert.Equal(-1d, Convert.ToDouble(Formular.Caculate("2-3")));
            Assert.Equal(2d, Convert.ToDouble(Formular.Caculate("sqrt(4)")));
            // Expecting 3 shows halves round away from zero, unlike Math.Round's default to-even
            // rounding, which gives 2.
            Assert.Equal(3d, Convert.ToDouble(Formular.Caculate("round(2.5)")));
            // 8 shifted right by two bits is 2.
            Assert.Equal(2d, Convert.ToDouble(Formular.Caculate("8>>2")));
            // {a} is replaced from the dictionary: with a = 2, 2*2+1 gives 5.
            Assert.Equal(5d, Convert.ToDouble(Formular.Caculate("{a}*2+1", new Dictionary<string, object> { { "a", 2 } })));
            // An unmatched closing parenthesis is reported as a FormatException, not ignored.
            Assert.Throws<FormatException>(() => Formular.Caculate("1+2)"));
        }

        // a constant with a decimal point means the same under a culture that writes a decimal
        // comma (the point was read as a group separator: 1.5 became 15)
        [Fact]
        public void Formular_ReadsTheDecimalPointInAnyCulture()
        {
            Locale.WithDecimalComma(() =>
            {
                Assert.Equal(3d, Convert.ToDouble(Formular.Caculate("1.5*2")));
                // A double variable must also keep its point when substituted: 2.5*2 gives 5, not
                // 50.
                Assert.Equal(5d, Convert.ToDouble(Formular.Caculate("{b}*2", new Dictionary<string, object> { { "b", 2.5 } })));
            });
        }

        // Hashes: the 128-bit HashCode of an MD5 prints as the hex of FileHash, parses back
        [Fact]
        public void HashCode_MatchesFileHashAndParsesBack()
        {
            var data = Encoding.UTF8.GetBytes("hello");
            var md5 = MD5.HashData(data);
            var code = (HashCode)md5;
            Assert.Equal(FileHash.hash_to_string(md5, null), code.ToString());
            Assert.Equal(code, HashCode.Parse(code.ToString()));
            Assert.True(HashCode.Zero.Empty());
            // A three-character string is rejected with FormatException rather than padded to a
            // full value.
            Assert.Throws<FormatException>(() => HashCode.Parse("abc"));

            using var crc = new FileHash.Crc32();
            // The CRC32 of hello prints as eight lowercase hex digits.
            Assert.Equal("3610a686", FileHash.hash_to_string(crc.ComputeHash(data), null));
        }

        // ByteReader reads back what ByteWriter writes, children and strings included
        [Fact]
        public void ByteWriter_ByteReader_RoundTrip()
        {
            // é and 漢 are outside ASCII, so the string must survive multi-byte characters.
            var child = new ByteWriter();
            child.WriteString("é漢");
            child.WriteDouble(2.5);
            var w = new ByteWriter();
            w.WriteInt(-3);
            w.WriteBool(true);
            w.WriteLong(1L << 40);
            w.WriteHash(new HashCode(1, 2, 3, 4));
            // The child buffer is embedded whole; ReadChild gives a separate reader over it, and
            // the parent goes on with the float written after it.
            w.WriteChild(child);
            w.WriteFloat(0.25f);
            var r = new ByteReader(w.ToBuffer());
            Assert.Equal(-3, r.ReadInt());
            Assert.True(r.ReadBool());
            Assert.Equal(1L << 40, r.ReadLong());
            Assert.Equal(new HashCode(1, 2, 3, 4), r.ReadHash());
            var c = r.ReadChild();
            Assert.Equal("é漢", c.ReadString());
            Assert.Equal(2.5, c.ReadDouble());
            Assert.Equal(0.25f, r.ReadFloat());
            // After the last value nothing remains, and one more ReadInt throws rather than
            // reading past the end.
            Assert.Equal(0, r.byteAvailable);
            Assert.Throws<ArgumentOutOfRangeException>(() => r.ReadInt());
        }

        // Collections
        [Fact]
        public void HashMap_AddRemoveGrowAndRemoveAll()
        {
            var map = new HashMap<int, string>();
            for (var i = 0; i < 100; i++) map.Add(i, "v" + i);
            Assert.Equal(100, map.Count);
            Assert.True(map.TryGet(42, out var v));
            Assert.Equal("v42", v);
            map.Remove(42);
            Assert.False(map.Contains(42));
            // Keys 0 to 99 minus 42 leave 99 values; the ten ending in 7 (v7, v17 … v97) go,
            // leaving 89, so 41 stays and 17 is gone.
            map.RemoveAll(s => s.EndsWith("7"));
            Assert.Equal(89, map.Count);
            Assert.True(map.Contains(41));
            Assert.False(map.Contains(17));
        }

        [Fact]
        public void UnorderedSet_RemoveKeepsTheOthers()
        {
            var set = new UnorderedSet<string> { "a", "b", "c" };
            // Adding an element already present returns false, and removing a must leave both b
            // and c.
            Assert.False(set.Add("a"));
            Assert.True(set.Remove("a"));
            Assert.Equal(2, set.Count);
            Assert.True(set.Contains("b") && set.Contains("c"));
        }
    }
}
