using System;
using pure.assetdb;
using pure.cpp;
using pure.database;
using pure.database.tree;
using pure.refactor.serialize;
using pure.utils.fileTools;
using HashCode = pure.utils.mathTools.HashCode;

namespace tests.game_ai
{
    /// The project's trees in the layout Bin2Tree reads (string table, then the nodes depth-first),
    /// with node types registered under test ids as the generated registry registers them.
    static class GameAiTrees
    {
        public struct Node
        {
            public int id;
            public Action<ByteWriter> fields;
            public int children;
        }

        /// Roots read no fields; other nodes read their enabled flag, then their own fields.
        public static void Register<T>(int id, Action<IByteReader, T> read = null) where T : TreeCore, new()
        {
            TreeFactory.Register(id, () => new T(), read == null && typeof(T).Name.EndsWith("Root")
                ? null
                : (ba, sp, t) =>
                {
                    t.enabled = ba.ReadBool();
                    read?.Invoke(ba, (T) t);
                });
        }

        public static Node N(int id, int children = 0, Action<ByteWriter> fields = null) =>
            new Node { id = id, children = children, fields = fields };

        /// Runs body with a catalogue holding one tree data asset whose package names the tree
        /// `name`, read from the persistent cache as the program reads it.
        public static void WithTreeAsset(string name, byte[] tree, Action body)
        {
            var packed = CppZipper.Zip(tree, 6);
            var main = new Asset_Tree { file = "tree/game_ai.bytes", storge = AssetStorge.Persist, hashCode = new HashCode(9, 1, 0, 1) };
            var pair = new Asset_Tree { file = "tree/game_ai_packed.bytes", storge = AssetStorge.Persist, hashCode = new HashCode(9, 1, 0, 2) };
            FileTools.WriteFile($"{FileTools.persistentCachePath}/{main.file}.{main.hashCode}",
                CppZipper.Zip(tests.pure.PureTreeTests.Package(name, packed.Length, tree.Length).ToBuffer(), 6));
            FileTools.WriteFile($"{FileTools.persistentCachePath}/{pair.file}.{pair.hashCode}", packed);
            var db = new AssetDB();
            db.Add(AssetType.Tree, main);
            db.Add(AssetType.Tree, pair);
            var old = AssetDB.instance;
            var mode = AssetDB.readMode;
            AssetDB.SetInstance(db);
            AssetDB.readMode = AssetReadMode.AssetBundle;
            try
            {
                main.Read();
                body();
            }
            finally
            {
                AssetDB.readMode = mode;
                AssetDB.SetInstance(old);
            }
        }

        public static byte[] Bytes(params Node[] nodes)
        {
            var body = new ByteWriter();
            foreach (var n in nodes)
            {
                var f = new ByteWriter();
                if (n.fields != null) { f.WriteBool(true); n.fields(f); }
                body.WriteInt(n.id);
                body.WriteInt(f.Length);
                body.WriteBytes(f.ToBuffer());
                body.WriteInt(n.children);
            }

            var table = new ByteWriter();
            table.WriteInt(0);
            var all = new ByteWriter();
            all.WriteChild(table);
            all.WriteBytes(body.ToBuffer());
            return all.ToBuffer();
        }
    }
}
