/*
 * Holds the Lua source locations and lists what they contain: loose .lua files searched
 * recursively, packed .bytes libraries in each directory's top level, and the set of module names
 * across both. Directories that don't exist are skipped rather than reported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using pure.utils.debug;
using pure.refactor.serialize;
using pure.utils.fileTools;

namespace pure.lua
{
    public static class LuaConst
    {
        //lua运行时 源文件路径
        public const string LUA_DIR = "Assets/Script/Lua";

        const string LUA_CODE = "Assets/Res/Plua";
        public const string LUA_GEN = LUA_CODE + "/generate/";

        /// <summary>
        /// Search order matters: LuaBufferCollection keeps the first file found for a module name,
        /// so LUA_DIR takes precedence over LUA_CODE.
        /// </summary>
        public static string[] CodeDirectories = new string[] { LUA_DIR, LUA_CODE };
        public static List<string> GetLuaFiles()
        {
            var files = new List<string>();
            foreach (string dir in CodeDirectories)
            {
                if (Directory.Exists(dir))
                {
                    string[] file = Directory.GetFiles(dir, "*.lua", SearchOption.AllDirectories);
                    files.AddRange(file);
                }
            }
            return files;
        }

        public static List<string> GetLuaLibs()
        {
            var files = new List<string>();
            foreach (string dir in CodeDirectories)
            {
                if (Directory.Exists(dir))
                {
                    string[] file = Directory.GetFiles(dir, "*.bytes", SearchOption.TopDirectoryOnly);
                    files.AddRange(file);
                }
            }
            return files;
        }

        /// <summary>
        /// Names come from file names without extension, so same-named files in different
        /// subfolders count as one module.
        /// </summary>
        public static HashSet<string> GetLuaCollection()
        {
            var luas = new HashSet<string>();
            var error = new System.Text.StringBuilder();
            void append(string text)
            {
                // A repeated name is recorded in error and not added again.
                if (luas.Contains(text))
                {
                    error.AppendFormat("{0} conflict", text);
                    return;
                }
                luas.Add(text);
            }
            foreach (string dir in CodeDirectories)
            {
                if (Directory.Exists(dir))
                {
                    string[] file = Directory.GetFiles(dir, "*.lua", SearchOption.AllDirectories);
                    foreach (var text in file)
                    {
                        append(Path.GetFileNameWithoutExtension(text));
                    }
                }
            }
            foreach (string dir in CodeDirectories)
            {
                // Only a file named lib.bytes is read here; each entry is a name, an int length
                // and that many bytes, which are skipped because only names are needed.
                if (FileTools.ReadFile(dir + "/lib.bytes", out var dat))
                {
                    using var reader = new ByteReader(dat);
                    reader.Decompress();
                    while (reader.byteAvailable > 0)
                    {
                        var name = reader.ReadString();
                        int len = reader.ReadInt();
                        reader.ReadBytes(len);
                        append(name);
                    }
                }
            }

            return luas;
        }
    }
}
