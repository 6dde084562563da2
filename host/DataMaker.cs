// The build step that makes the data set (it stands in for the editor's packer, which is not in the
// tree): from the plain sources in host/data and the built hot assemblies it writes, through the code's
// own writers (AssetDB, ByteWriter, the native zipper),
//   StreamingAssets/  the shipped data, version 1: bundle.ver, version.ver, asm/hotfix/<name>.bytes,
//                     the packed Lua modules (lua/meta64.bytes, lua/lua.bytes), the language data, the
//                     trees, the config buffers and the placeholder bundles
//   site/             what the config server stand-in serves: the configs (data/site/*.json) and the
//                     resource site win64/res with every file as <file>.<hash>, and version 2's
//                     catalogue (v2/bundle.ver, version.ver)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using pure.assetdb;
using pure.refactor.serialize;
using pure.utils.fileTools;
using pure.utils.mathTools;
using HashCode = pure.utils.mathTools.HashCode;

namespace host
{
    internal static class DataMaker
    {
        private const long STREAM_VERSION = 1;
        private const long SITE_VERSION = 2;
        private const uint TREE_MAGIC = 0xAB3FF3BA;
        private const string LUA_PACK = "lua/lua.bytes";

        private static readonly List<(AssetType type, string file)> s_files = new List<(AssetType, string)>();
        private static readonly List<(AssetType type, string file, string bundle)> s_addresses = new List<(AssetType, string, string)>();

        public static int Run(string data, string outDir, string[] hotAssemblies)
        {
            var streaming = Path.Combine(outDir, "StreamingAssets");
            var site = Path.Combine(outDir, "site");
            foreach (var dir in new[] { streaming, site })
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);

            foreach (var asm in hotAssemblies)
                copy(asm, streaming, $"asm/hotfix/{Path.GetFileNameWithoutExtension(asm)}.bytes", AssetType.Hotfix);
            pack_lua(Directory.GetFiles(Path.Combine(data, "lua"), "*.lua"), streaming);
            foreach (var file in Directory.GetFiles(Path.Combine(data, "lang"), "*.txt", SearchOption.AllDirectories))
                write_lang(file, streaming, rel(data, file));
            foreach (var file in Directory.GetFiles(Path.Combine(data, "config"), "*.txt"))
                write(streaming, Path.ChangeExtension(rel(data, file), ".bytes"), AssetType.Buffer, Encoding.UTF8.GetBytes(File.ReadAllText(file)));
            foreach (var file in Directory.GetFiles(Path.Combine(data, "tree"), "*.txt"))
                write_tree(file, streaming);
            foreach (var file in Directory.GetFiles(data, "*.ab", SearchOption.AllDirectories))
                copy_bundle(file, streaming, rel(data, file));

            write_db(streaming, "bundle.ver", STREAM_VERSION);
            new VersionData { version = STREAM_VERSION, directory = "v" + STREAM_VERSION }.Write(streaming + "/" + VersionData.FILE);

            var res = site + "/win64/res";
            foreach (var (_, file) in s_files)
                File.Copy($"{streaming}/{file}", $"{create_dir(res, file)}.{hash(streaming, file)}");
            write_db(streaming, null, SITE_VERSION, $"{res}/v{SITE_VERSION}/bundle.ver");
            new VersionData { version = SITE_VERSION, directory = "v" + SITE_VERSION }.Write(res + "/" + VersionData.FILE);
            foreach (var file in Directory.GetFiles(Path.Combine(data, "site")))
                File.Copy(file, Path.Combine(site, Path.GetFileName(file)));
            Console.WriteLine($"data set made: {s_files.Count} files, {s_addresses.Count} bundled assets");
            return 0;
        }

        private static string rel(string root, string file) => Path.GetRelativePath(root, file).Replace('\\', '/');

        private static string create_dir(string root, string file)
        {
            var path = $"{root}/{file}";
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return path;
        }

        private static HashCode hash(string root, string file) => new FileMD5($"{root}/{file}").CalcHash();

        private static void copy(string from, string streaming, string file, AssetType type)
        {
            File.Copy(from, create_dir(streaming, file));
            s_files.Add((type, file));
        }

        // data files are read with Decompress: they are stored zipped
        private static void write(string streaming, string file, AssetType type, byte[] content)
        {
            File.WriteAllBytes(create_dir(streaming, file), ByteArrayTools.Zip(content));
            s_files.Add((type, file));
        }

        private static byte[] bytes(Action<ByteWriter> fill)
        {
            using var w = new ByteWriter();
            fill(w);
            return w.ToBuffer();
        }

        // pages: each source zipped, one after the other in the pack file, indexed by the hash of its
        // name as (hash, offset, size, fullsize)
        private static void pages(ByteWriter index, IEnumerable<(string name, byte[] raw)> sources, MemoryStream to)
        {
            foreach (var (name, raw) in sources)
            {
                var z = ByteArrayTools.Zip(raw);
                index.WriteInt(GUID.GetHashCode(name));
                index.WriteInt((int)to.Length);
                index.WriteInt(z.Length);
                index.WriteInt(raw.Length);
                to.Write(z);
            }
        }

        private static void pack_lua(string[] files, string streaming)
        {
            using var pack = new MemoryStream();
            // the meta file: mask, then a child of the pack's name and the pages
            var meta = bytes(w =>
            {
                w.WriteInt(0);
                using var index = new ByteWriter();
                index.WriteString(LUA_PACK);
                pages(index, files.Select(f => (Path.GetFileNameWithoutExtension(f), File.ReadAllBytes(f))), pack);
                w.WriteChild(index);
            });
            File.WriteAllBytes(create_dir(streaming, LUA_PACK), pack.ToArray());
            s_files.Add((AssetType.Lua, LUA_PACK));
            write(streaming, "lua/" + Asset_Lua.metaFile, AssetType.Lua, meta);
        }

        // lang/<lang>/data.txt: key=value lines, stored as string pairs; other files (the banned
        // words) as their text
        private static void write_lang(string file, string streaming, string name)
        {
            var content = Path.GetFileName(file) != "data.txt"
                ? File.ReadAllBytes(file)
                : bytes(w =>
                {
                    foreach (var line in File.ReadAllLines(file).Where(l => l.Contains('=')))
                    {
                        var i = line.IndexOf('=');
                        w.WriteString(line.Substring(0, i));
                        w.WriteString(line.Substring(i + 1));
                    }
                });
            write(streaming, Path.ChangeExtension(name, ".bytes").ToLower(), AssetType.Lang, content);
        }

        // tree/<Name>.txt names the tag of the tree's one node (a node without fields)
        private static void write_tree(string file, string streaming)
        {
            var name = Path.GetFileNameWithoutExtension(file);
            var tag = File.ReadAllText(file).Trim();
            var tree = bytes(w =>
            {
                using var strings = new ByteWriter();
                strings.WriteInt(0);
                w.WriteChild(strings);
                w.WriteInt(GUID.GetHashCode(tag));
                w.WriteInt(0);
                w.WriteInt(0);
            });
            var packFile = $"tree/{name.ToLower()}_packed.bytes";
            using var pack = new MemoryStream();
            // the tree file: magic, version 1, mask, a name, then a child of the pages
            var head = bytes(w =>
            {
                w.WriteUint(TREE_MAGIC);
                w.WriteInt(1);
                w.WriteInt(0);
                w.WriteString(name);
                using var index = new ByteWriter();
                pages(index, new[] { (name, tree) }, pack);
                w.WriteChild(index);
            });
            write(streaming, $"tree/{name.ToLower()}.bytes", AssetType.Tree, head);
            File.WriteAllBytes(create_dir(streaming, packFile), pack.ToArray());
            s_files.Add((AssetType.Tree, packFile));
        }

        // a bundle placeholder lists its assets, one a line: path and type
        private static void copy_bundle(string from, string streaming, string file)
        {
            copy(from, streaming, file, AssetType.Bundle);
            foreach (var line in File.ReadAllLines(from).Where(l => l.Trim().Length > 0))
            {
                var path = line.Split(' ')[0];
                var type = Path.GetExtension(path) switch
                {
                    ".prefab" => AssetType.Prefab,
                    ".shader" => AssetType.Shader,
                    _ => AssetType.UnityAsset
                };
                s_addresses.Add((type, path, file));
            }
        }

        private static void write_db(string streaming, string file, long version, string path = null)
        {
            var db = new AssetDB { versionCode = version };
            foreach (var (type, f) in s_files)
            {
                var a = AssetFactory.Create(type);
                var size = new FileInfo($"{streaming}/{f}").Length;
                if (a is DataAsset d)
                {
                    d.file = f;
                    d.version = version;
                    d.fileSize = size;
                    d.storge = AssetStorge.Local;
                    d.hashCode = hash(streaming, f);
                }
                else if (a is Asset_Bundle b)
                {
                    b.file = f;
                    b.version = version;
                    b.fileSize = size;
                    b.storge = AssetStorge.Local;
                    b.hashCode = hash(streaming, f);
                }
                db.Add(type, a);
            }

            foreach (var (type, f, bundle) in s_addresses)
            {
                var a = (AddressAsset)AssetFactory.Create(type);
                a.file = f;
                a.bundleName = bundle;
                db.Add(type, a);
            }

            db.Write(path ?? $"{streaming}/{file}");
        }
    }
}
