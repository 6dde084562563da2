/*
 * Tests the native wrappers as pure code calls them. It covers a zip round trip and reading a
 * zipped file back, banned word lookup with an excluded word, rect packing on an exact fit,
 * NativeManager sending forms and routing replies by method name, and forms built from Lua tables.
 */
using System.Text;
using pure.assetdb;
using pure.cpp;
using pure.lua;
using pure.native;
using pure.utils.atlaspack;
using pure.utils.fileTools;
using pure.utils.json;
using XLua;
using Xunit;

namespace tests.pure
{
    [Collection("pure")]
    public class PureNativeTests
    {
        // Native zip, file reading, banned words and rect packing, called through pure
        [Fact]
        public void NativeFileZipWordsAndPacking()
        {
            // A thousand repeated characters compress well at level 9, so the zipped copy must
            // come out smaller.
            var text = Encoding.UTF8.GetBytes(new string('x', 1000) + "end");
            var zipped = CppZipper.Zip(text, 9);
            Assert.True(zipped.Length < text.Length);
            Assert.Equal(text, CppZipper.Unzip(zipped));

            var file = FileTools.persistentCachePath + "/native_test.bin";
            FileTools.WriteFile(file, zipped);
            // Decompress mode unzips while reading, so the file gives back the original text; a
            // missing file returns false instead of throwing.
            Assert.True(CppFileTools.ReadFile(file, CppFileReadMode.Decompress, out var back));
            Assert.Equal(text, back);
            Assert.False(CppFileTools.ReadFile(file + ".none", CppFileReadMode.None, out _));

            // The word pool is passed here as plain text with false, whereas a zipped pool is
            // loaded with true.
            CppSensitive.Load(Encoding.UTF8.GetBytes("bad\nugly\n"), false);
            Assert.True(CppSensitive.Find("a bad day"));
            Assert.False(CppSensitive.Find("a good day"));
            var censored = CppSensitive.Censor("a bad day");
            Assert.DoesNotContain("bad", censored);
            Assert.Contains("*", censored);
            // Excluding badge lets it pass even though it contains the banned word bad.
            CppSensitive.Exclude("badge");
            Assert.False(CppSensitive.Find("my badge"));

            using var pack = new CppRectPack(64, 64, 0);
            // Two 32 by 32 squares and a 64 by 32 strip fill the 64 by 64 canvas exactly, with 0
            // as the last constructor argument, so there is no room to spare.
            var areas = new[] { new TextureArea(32, 32, 1), new TextureArea(32, 32, 2), new TextureArea(64, 32, 3) };
            Assert.True(pack.Pack(areas));
            Assert.Equal(TextureArea.Status.Done, areas[2].status);
        }

        // The platform bridge sends a form to the (editor) native side and routes its reply
        [Fact]
        public void NativeManager_SendsFormsAndRoutesReplies()
        {
            // The config address is set before Start; the prelogin form then reports it back as
            // configURL, and it is done as soon as Send returns.
            NativeManager.debugConfigHttp = "http://localhost/config";
            NativeManager.Start();
            var form = new NativeForm_Prelogin();
            NativeManager.Send(form);
            Assert.True(form.isDone);
            Assert.Equal("http://localhost/config", (string)form.response["configURL"]);

            JsonNode got = null;
            NativeManager.AddHandler("pureTestEvent", o => got = o);
            NativeManager.OnReply(Json.Parse("{\"method\":\"pureTestEvent\",\"v\":5}"));
            Assert.Equal(5, (int)got["v"]);
            // A reply whose method has no handler must pass without throwing.
            NativeManager.OnReply(Json.Parse("{\"method\":\"nobodyListens\"}"));
        }

        // A form from Lua is done after its one reply; a multi form stays open for more replies
        [Fact]
        public void NativeFormLua_SingleIsDoneAfterItsReply_MultiKeepsReceiving()
        {
            LuaManager.Init();
            var env = LuaManager.luaState;
            NativeManager.Start();
            // An empty Lua function serves as the reply callback for both forms.
            var call = env.DoString<LuaFunction>("return function(form, reply) end");
            var single = new NativeForm_Lua(env.DoString<LuaTable>("return { method = 'pureEchoOne' }"), call);
            var multi = new NativeForm_Lua(env.DoString<LuaTable>("return { method = 'pureEchoMany', multi = true }"), call);
            NativeManager.Send(single);
            NativeManager.Send(multi);
            // The replies arrive during Send: the single form is done at once, while the one
            // marked multi = true stays open.
            Assert.True(single.isDone);
            Assert.False(multi.isDone);
        }
    }
}
