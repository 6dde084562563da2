/*
 * Persistent string key-value store exposed to Lua and kept in one file under the persistent path.
 * The whole file is loaded into s_cache on first use. Typed writers turn values into strings, and
 * readers parse them back, falling back to a default when the key is missing or the text does not
 * parse. Changes are saved by rewriting the whole file from a coroutine one frame later, so
 * several writes in a frame cost a single file write.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using pure.utils.json;
using pure.refactor.serialize;
using pure.utils.debug;
using pure.utils.fileTools;
using pure.lua;
using XLua;
using pure.utils.task;

namespace pure.database
{
    [LuaNameSpace]
    [LuaCallCSharp]
    public static class LocalData
    {
        /// <summary>
        /// Each record in this file is a key string followed by a value string, in the
        /// ByteWriter/ByteReader encoding.
        /// </summary>
        static readonly string LocalDataFile = FileTools.persistentRuntimePath + "/LocalData.dat";

        /// <summary>
        /// 缓存
        /// </summary>
		private static Dictionary<string, string> s_cache;

        private static void read_file()
        {
            // Loads only once; every public reader and writer calls this first.
            if (s_cache != null)
            {
                return;
            }
            // The cache is created before reading, so a missing or unreadable file leaves an empty
            // store and is not retried.
            s_cache = new Dictionary<string, string>();
            if (!FileTools.ReadFile(LocalDataFile, out byte[] buffer))
            {
                return;
            }
            using (var reader = new ByteReader(buffer))
            {
                // Reads key/value pairs until no bytes remain; a key repeated in the file makes
                // Dictionary.Add throw.
                while (reader.byteAvailable > byte.MinValue)
                {
                    s_cache.Add(reader.ReadString(), reader.ReadString());
                }
            }
            return;
        }

        static void write(string key, string val)
        {
            read_file();
            // Only a new key or a changed value schedules a save, so writing an equal value again
            // costs no disk write.
            bool dirty = false;
            if (s_cache.ContainsKey(key))
            {
                if (s_cache[key] != val)
                {
                    s_cache[key] = val;
                    dirty = true;
                }
            }
            else
            {
                s_cache.Add(key, val);
                dirty = true;
            }
            if (dirty)
            {
                write();
            }
        }

        static CoroutineTask coroutine;
        static void write()
        {
            // A pending save is reused. It serialises s_cache when it runs, so later changes in
            // the same frame are included.
            if (coroutine == null)
            {
                coroutine = CoroutineTask.StartCoroutine(write_file());
            }
        }

        static System.Collections.IEnumerator write_file()
        {
            // Waiting one frame lets several changes share one save.
            yield return null;
            using (var w = new ByteWriter())
            {
                foreach (var i in s_cache)
                {
                    w.WriteString(i.Key);
                    w.WriteString(i.Value);
                }
                FileTools.WriteFile(LocalDataFile, w.ToBuffer());
            }
            // Clearing the handle lets the next change schedule a new save.
            coroutine = null;
        }

        [LuaNameSpace]
        public static void DeleteKey(string key)
        {
            read_file();
            if (s_cache.ContainsKey(key))
            {
                s_cache.Remove(key);
                write();
            }
        }

        [LuaNameSpace]
        public static void DeleteAll()
        {
            read_file();
            if (s_cache.Count > 0)
            {
                s_cache.Clear();
                write();
            }
        }

        [LuaNameSpace]
        public static void WriteString(string key, string val)
        {
            write(key, val);
        }

        [LuaNameSpace]
        public static void WriteLua(string key, LuaTable tb)
        {
            // A null table writes nothing and leaves any existing value in place.
            if (tb == null)
            {
                return;
            }
            JsonObject j = JsonLua.ToJson(tb);
            WriteString(key, j.ToString());
        }

        [LuaNameSpace]
        public static void WriteBool(string key, bool val)
        {
            write(key, val.ToString());
        }

        [LuaNameSpace]
        public static void WriteFloat(string key, float val)
        {
            // InvariantCulture matches the parse in ReadFloat, so the decimal separator does not
            // depend on the device locale.
            write(key, val.ToString(CultureInfo.InvariantCulture));
        }

        [LuaNameSpace]
        public static void WriteInt(string key, int val)
        {
            write(key, val.ToString());
        }

        [LuaNameSpace]
        public static void WriteLong(string key, long val)
        {
            write(key, val.ToString());
        }

        /// <summary>
        /// double 转string, 可以保留15位有效数字
        /// </summary>
        [LuaNameSpace]
        public static void WriteDouble(string key, double val)
        {
            // Uses InvariantCulture to match the parse in ReadDouble.
            var str = val.ToString(CultureInfo.InvariantCulture);
            WriteString(key, str);
        }

        [LuaNameSpace]
        public static string ReadString(string key)
        {
            return ReadString(key, string.Empty);
        }

        public static string ReadString(string key, string defaultVal)
        {
            read_file();
            if (!s_cache.TryGetValue(key, out string val))
            {
                return defaultVal;
            }
            return val;
        }

        [LuaNameSpace]
        public static int ReadInt(string key)
        {
            return ReadInt(key, 0);
        }

        public static int ReadInt(string key, int defautVal)
        {
            read_file();
            if (!s_cache.TryGetValue(key, out string val))
            {
                return defautVal;
            }

            // Non-numeric or out-of-range text returns the default.
            if (!int.TryParse(val, out int intVal))
            {
                return defautVal;
            }
            return intVal;
        }

        [LuaNameSpace]
        public static float ReadFloat(string key)
        {
            return ReadFloat(key, 0f);
        }

        public static float ReadFloat(string key, float defaultVal)
        {
            read_file();
            if (!s_cache.TryGetValue(key, out string val))
            {
                return defaultVal;
            }
            if (!float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out float floatVal))
            {
                return defaultVal;
            }
            return floatVal;
        }

        [LuaNameSpace]
        public static double ReadDouble(string key)
        {
            return ReadDouble(key, 0);
        }

        public static double ReadDouble(string key, double defaultVal)
        {
            read_file();
            if (!s_cache.TryGetValue(key, out string val))
            {
                return defaultVal;
            }
            if (!double.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out double doubleVal))
            {
                return defaultVal;
            }

            return doubleVal;
        }

        [LuaNameSpace]
        public static long ReadLong(string key)
        {
            return ReadLong(key, 0);
        }

        public static long ReadLong(string key, long defaultVal)
        {
            read_file();
            if (!s_cache.TryGetValue(key, out string val))
            {
                return defaultVal;
            }
            if (!long.TryParse(val, out long _val))
            {
                return defaultVal;
            }
            return _val;
        }

        [LuaNameSpace]
        public static bool ReadBool(string key)
        {
            return ReadBool(key, false);
        }

        public static bool ReadBool(string key, bool defaultVal)
        {
            read_file();
            if (!s_cache.TryGetValue(key, out var val))
            {
                return defaultVal;
            }

            // Unlike the numeric readers, stored text that Boolean.Parse rejects throws
            // FormatException instead of returning the default. WriteBool stores "True" or
            // "False", which it accepts.
            return Boolean.Parse(val);
        }

        [LuaNameSpace]
        public static LuaTable ReadLua(string key)
        {
            var str = ReadString(key);
            // A missing or empty entry gives null; JSON that fails to parse is logged and also
            // gives null.
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }
            try
            {
                //#确保该操作必须能解析该字符串
                var j = JsonNode.Parse(str);
                return j == null ? null : JsonLua.ToLua(j);
            }
            catch (Exception e)
            {
                GlobalLogger.Error(e);
                return null;
            }
        }

        [LuaNameSpace]
        public static void WriteBuffer(string key, byte[] buf)
        {
            // Bytes are kept as Base64 text so they fit the string-only store; ReadBuffer decodes
            // them back.
            var str = Convert.ToBase64String(buf);
            WriteString(key, str);
        }

        [LuaNameSpace]
        public static byte[] ReadBuffer(string key)
        {
            var str = ReadString(key);
            // A missing or empty entry gives null, and text that is not valid Base64 is logged and
            // gives null.
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }
            try
            {
                return Convert.FromBase64String(str);
            }
            catch (Exception e)
            {
                GlobalLogger.Error(e);
                return null;
            }
        }
    }
}
