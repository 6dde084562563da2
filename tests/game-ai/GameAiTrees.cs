using System;
using pure.assetdb;
using pure.cpp;
using pure.database;
using pure.database.tree;
using pure.refactor.serialize;
using pure.stateMachine.builtin;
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
            var old = AssetDB.instance;
            var mode = AssetDB.readMode;
            AssetDB.SetInstance(db);
            AssetDB.readMode = AssetReadMode.AssetBundle;
            try
            {
                foreach (var f in files)
                    if (f.read) f.asset.Read();
                body();
            }
            finally
            {
                AssetDB.readMode = mode;
                AssetDB.SetInstance(old);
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

        /// A machine group as the machine baker writes it (string pool, then controllers): one
        /// controller `id` whose machine has its any state and one entered action state running one
        /// action once.
        public static byte[] Machine(string id, int actionCode, Action<ByteWriter> actionFields)
        {
            var pool = new ValuePool<string>();
            var action = new ByteWriter();
            action.WriteInt(actionCode);
            action.WriteLong(3);
            var af = new ByteWriter();
            actionFields(af);
            action.WriteChild(af);
            var actions = new ByteWriter();
            actions.WriteInt(1);
            actions.WriteChild(action);
            var state = new ByteWriter();
            state.WriteInt(MachineKey.kStateAction);
            state.WriteLong(2);
            var sf = new ByteWriter();
            sf.WriteBool(true);
            sf.WriteInt(1);
            state.WriteChild(sf);
            state.WriteChild(actions);
            var none = new ByteWriter();
            none.WriteInt(0);
            state.WriteChild(none);
            var any = new ByteWriter();
            any.WriteInt(MachineKey.kStateAny);
            any.WriteLong(4);
            any.WriteChild(new ByteWriter());
            any.WriteChild(none);
            var machine = new ByteWriter();
            machine.WriteLong(1);
            ByteArrayTools.WriteString(machine, "main", pool);
            machine.WriteInt(2);
            machine.WriteChild(any);
            machine.WriteChild(state);
            var machines = new ByteWriter();
            machines.WriteInt(1);
            machines.WriteChild(machine);
            var ctl = new ByteWriter();
            ByteArrayTools.WriteString(ctl, id, pool);
            ByteArrayTools.WriteString(ctl, null, pool);
            ctl.WriteChild(none);
            ctl.WriteChild(machines);
            var strings = new ByteWriter();
            for (var i = 0; i < pool.Count; i++) strings.WriteString(pool[i]);
            var ctls = new ByteWriter();
            ctls.WriteChild(ctl);
            var all = new ByteWriter();
            all.WriteChild(strings);
            all.WriteChild(ctls);
            return all.ToBuffer();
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
