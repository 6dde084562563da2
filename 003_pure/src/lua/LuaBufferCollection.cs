/*
 * Supplies Lua source bytes by module name, either from loose .lua files under the code
 * directories or from packed .bytes libraries. Both sources are indexed lazily into static
 * dictionaries on first lookup. Each text is run through CodeMacroDefine with prefix "--" and
 * UNITY_EDITOR defined, so "--#if UNITY_EDITOR" blocks are kept and their negations dropped. Loose
 * files are read and filtered again on every lookup and win over packed entries of the same name,
 * while packed entries are filtered once when loaded. Clear and CleanUp empty the caches so the
 * next lookup rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using pure.utils.debug;
using pure.refactor.serialize;
using pure.utils.fileTools;
using pure.assetdb;

namespace pure.lua
{

    public static class LuaBufferCollection
    {
        /// <summary>
        /// Asset that loads a module straight into a Lua state; UnSafeReader returns -1 until
        /// SetMeta supplies one.
        /// </summary>
        static Asset_Lua s_meta;
        public static int UnSafeReader(IntPtr L, string name)
        {
            if (s_meta == null)
            {
                return -1;
            }
            return s_meta.LoadLua(L, name);
        }

        public static void SetMeta(Asset_Lua v) => s_meta = v;

        public static void Clear()
        {
            // Unlike CleanUp, this also drops the asset set by SetMeta.
            s_meta = null;
            s_runtime.Clear();
            s_builtin.Clear();
        }


        //加载源码数据到lua
        static readonly Dictionary<string, string> s_runtime = new Dictionary<string, string>();

        //builtin 部分已打包
        static readonly Dictionary<string, byte[]> s_builtin = new Dictionary<string, byte[]>();

        //先查找外部文件,如果找到,返回宏处理后的文件内容
        //如果没找到,先判定是不是内部资源,是就返回它的bytes数组
        //否则返回null
        internal static byte[] Reader(ref string p)
        {
            // An empty index means it has not been built yet; if no .lua files exist, the
            // directory scan repeats on every call.
            if (s_runtime.Count == 0)
            {
                read_runtime();
            }
            if (s_runtime.TryGetValue(p, out string file))
            {
                return read_runtime_in_file(file);
            }
            if (s_builtin.Count == 0)
            {
                read_builtin();
            }
            if (s_builtin.TryGetValue(p, out byte[] data))
            {
                return data;
            }
            // Null signals a name found in neither source.
            return null;
        }
        public static byte[] ReadFile(ref string name)
        {
            return Reader(ref name);
        }

        static byte[] read_runtime_in_file(string file)
        {
            StringBuilder sb = new StringBuilder();
            CodeMacroDefine macro = new CodeMacroDefine() { file = file };
            macro.Prefix("--").Add("UNITY_EDITOR");
            using (StreamReader sr = new StreamReader(file))
            {
                while (true)
                {
                    string line = sr.ReadLine();
                    if (line == null)
                    {
                        break;
                    }
                    macro.TestLine(line);
                    if (macro.Ok())
                    {
                        sb.AppendLine(line);
                    }
                }
            }
            // An #if still open at end of file throws instead of returning the filtered text.
            if (macro.Count != 0)
            {
                throw new Exception($"{file} code macro is not paired");
            }

            return sb.ToString().GetByte();
        }

        internal static void ReadBuiltin() { if (s_builtin.Count <= 0) { read_builtin(); } }
        internal static void ReadRuntime() { if (s_runtime.Count <= 0) { read_runtime(); } }
        static void read_builtin()
        {
            List<string> files = LuaConst.GetLuaLibs();
            StringBuilder sb = new StringBuilder();

            foreach (var file in files)
            {
                if (FileTools.ReadFile(file, out var dat))
                {
                    using var rd = new ByteReader(dat);
                    rd.Decompress();
                    while (rd.byteAvailable > 0)
                    {
                        string name = rd.ReadString();
                        // Each packed entry is a name followed by its source text, which is split
                        // on CRLF before filtering.
                        string[] lines = rd.ReadString().Split(new string[] { "\r\n" }, StringSplitOptions.None);
                        // A new filter for each entry, so an unclosed #if in one module cannot
                        // carry into the next.
                        CodeMacroDefine macro = new CodeMacroDefine() { file = file };
                        macro.Prefix("--").Add("UNITY_EDITOR");
                        sb.Clear();
                        foreach (var line in lines)
                        {
                            macro.TestLine(line);
                            if (macro.Ok())
                            {
                                sb.AppendLine(line);
                            }
                        }
                        if (macro.Count != 0)
                        {
                            throw new Exception($"{file} code macro is not paired");
                        }
                        // Dictionary.Add throws if two packed entries share a name.
                        s_builtin.Add(name, sb.ToString().GetByte());
                    }
                }
            }
        }

        static void read_runtime()
        {
            foreach (var dir in LuaConst.CodeDirectories)
            {
                if (!Directory.Exists(dir))
                {
                    continue;
                }
                foreach (var file in Directory.GetFiles(dir, "*.lua", SearchOption.AllDirectories))
                {
                    // The first file found for a name is kept, following CodeDirectories order;
                    // later ones only log a warning.
                    string name = Path.GetFileNameWithoutExtension(file);
                    if (!s_runtime.TryGetValue(name, out string exits))
                    {
                        s_runtime.Add(name, file);
                    }
                    else
                    {
                        GlobalLogger.Warn($"Lua {name} conflict {exits} <=> {file}");
                    }
                }
            }
        }

        public static void CleanUp()
        {
            s_builtin.Clear();
            s_runtime.Clear();
        }
    }
}
