using System;
using game.lua;
using pure.assetdb;
using pure.cpp;
using pure.database.tree;
using pure.refactor.serialize;
using pure.stateMachine.machine;
using pure.utils.fileTools;
using HashCode = pure.utils.mathTools.HashCode;

namespace tests.game_ai
{
    /// The project's trees in the layout Bin2Tree reads (string table, then the nodes depth-first),
    /// each node in the layout its registered reader reads.
    static class GameAiTrees
    {
        public struct Node
        {
            public int id;
            public Action<ByteWriter> fields;
            public int children;
        }

        /// A node type the generated registry does not list, under an id it doesn't use: it reads
        /// its enabled flag, then its own fields.
        public static void Register<T>(int id, Action<IByteReader, T> read) where T : TreeCore, new()
        {
            Registries.Bind();
            TreeFactory.Register(id, () => new T(), (ba, sp, t) =>
            {
                t.enabled = ba.ReadBool();
                read(ba, (T) t);
            });
        }

        public static Node N(int id, int children = 0, Action<ByteWriter> fields = null) =>
            new Node { id = id, children = children, fields = fields };

        /// Runs body with a catalogue holding the data assets, each file left in the persistent
        /// cache as the downloads leave it; the assets marked `read` are read from there as the
        /// program reads them.
        public static void WithCatalogue(Action body, params (AssetType type, DataAsset asset, byte[] file, bool read)[] files)
        {
            var db = new AssetDB();
            foreach (var f in files)
            {
                FileTools.WriteFile($"{FileTools.persistentCachePath}/{f.asset.file}.{f.asset.hashCode}", f.file);
                db.Add(f.type, f.asset);
            }
            var mode = AssetDB.readMode;
            AssetDB.readMode = AssetReadMode.AssetBundle;
            try
            {
                tests.pure.PureAssetTests.WithCatalogue(db, () =>
                {
                    foreach (var f in files)
                        if (f.read) f.asset.Read();
                    body();
                });
            }
            finally
            {
                AssetDB.readMode = mode;
            }
        }

        /// A tree data asset whose package names the tree `name`, its page the packed tree file.
        public static void WithTreeAsset(string name, byte[] tree, Action body)
        {
            var packed = CppZipper.Zip(tree, 6);
            WithCatalogue(body,
                (AssetType.Tree, new Asset_Tree { file = "tree/game_ai.bytes", storge = AssetStorge.Persist, hashCode = new HashCode(9, 1, 0, 1) },
                    CppZipper.Zip(tests.pure.PureTreeTests.Package(name, packed.Length, tree.Length).ToBuffer(), 6), true),
                (AssetType.Tree, new Asset_Tree { file = "tree/game_ai_packed.bytes", storge = AssetStorge.Persist, hashCode = new HashCode(9, 1, 0, 2) },
                    packed, false));
        }

        /// Lua gives entity `entity` the machine "ai/{id}.machine" of a machine data asset holding one controller
        /// `id` whose entered state runs one action once; two frames run it.
        public static void RunMachine(long entity, string id, int actionCode, Action<ByteWriter> actionFields)
        {
            var m = new MachineBytes();
            var bytes = m.Bytes(m.Controller(id, "p", CpxParameterType.Float, m.State(2, "run", true, 1, new[] { m.Node(actionCode, 3, actionFields) })), true);
            WithCatalogue(() =>
            {
                BridgeCallEntity.CreateMachine(entity, $"ai/{id}.machine");
                GameAiWorld.Frame(1);
                GameAiWorld.Frame(2);
            }, (AssetType.Machine, new Asset_Machine { file = $"machine/{id}.bytes", storge = AssetStorge.Persist, hashCode = new HashCode(9, 1, 0, 3) },
                CppZipper.Zip(bytes, 6), true));
        }

        /// Nodes by the ids the bound registries give them.
        public static byte[] Bytes(params Node[] nodes)
        {
            Registries.Bind();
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
