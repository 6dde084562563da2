/*
 * Builds behaviour trees from bytes in the layout Bin2Tree reads, runs them frame by frame, and
 * checks TreePackageV1 parsing and a CpxAct_Repeat node. Register has to run before Bin2Tree.Read
 * or TreePackageV1 so that the node ids written by TreeBytes map to the test node types. TreeBytes
 * writes a string table first, then each node in depth-first order as id, field length, fields and
 * child count. Run borrows the root's work data, updates the tree until it stops running, and
 * hands the work data back. Leaf keeps its frame count in a Ticks context, not in the node itself.
 */
using System.Collections.Generic;
using pure.assetdb;
using pure.behavior;
using pure.cpp;
using pure.database.tree;
using pure.refactor.serialize;
using pure.utils.mathTools;
using pure.utils.timeScale;
using Xunit;

namespace tests.pure
{
    /// <summary>
    /// One test changes the static AssetDB.readMode, so these tests stay in the shared sequential
    /// collection.
    /// </summary>
    [Collection("pure")]
    public class PureTreeTests
    {
        public class In : IBehaviorInput
        {
            /// <summary>
            /// Time stays fixed at 0, so leaves advance by update count, not by clock.
            /// </summary>
            public double now => 0;
            public BtWorkData workData { get; set; }
            public TimeScale GetTimeScale() => TimeScale.one;
            public ProcessMode mode => ProcessMode.Normal;
        }

        public class Out : IBehaviorOutput
        {
            /// <summary>
            /// Records each leaf's start and result in order, so tests can check that b starts only
            /// after a succeeds.
            /// </summary>
            public readonly List<string> log = new List<string>();
        }

        public class Root : BehaviorTree_Root<In, Out> { }

        public class Seq : BehaviorTree_Sequence<In, Out> { }

        public class Ticks : BTContext
        {
            public int count;
            /// <summary>
            /// Clean sets the count back to zero, so a reused context starts counting again from
            /// the first frame.
            /// </summary>
            protected override void Clean() => count = 0;
        }

        /// A leaf that runs for `frames` updates, then gives its result.
        public class Leaf : BehaviorTree<In, Out>
        {
            public string name;
            public int frames;
            public bool ok;

            protected override void OnStart(In input, Out output)
            {
                GetContext<Ticks>(input).status = CompStatus.RUNING;
                output.log.Add("start " + name);
            }

            protected override BehaviorStatus OnUpdate(In input, Out output)
            {
                var c = GetContext<Ticks>(input);
                // With frames = 2, the first update brings the count to 1 and keeps running, and
                // the second brings it to 2 and gives the result; with frames = 1, the first
                // update gives the result.
                if (++c.count < frames) return BehaviorStatus.Running;
                output.log.Add((ok ? "ok " : "fail ") + name);
                return ok ? BehaviorStatus.Success : BehaviorStatus.Failure;
            }
        }

        const int ROOT = 9001, SEQ = 9002, LEAF = 9003;

        internal static void Register()
        {
            // The root reader is null because the root has no fields; Node writes its field block
            // with length 0.
            TreeFactory.Register(ROOT, () => new Root(), null);
            TreeFactory.Register(SEQ, () => new Seq(), (ba, sp, t) => t.enabled = ba.ReadBool());
            // The fields must be read in the order TreeBytes writes them: enabled, name through
            // the string table, frames, then ok.
            TreeFactory.Register(LEAF, () => new Leaf(), (ba, sp, t) =>
            {
                var o = (Leaf)t;
                o.enabled = ba.ReadBool();
                o.name = ByteArrayTools.ReadString(ba, sp);
                o.frames = ba.ReadInt();
                o.ok = ba.ReadBool();
            });
        }

        /// <summary>
        /// The field length prefix comes before the field bytes, and the child count comes after
        /// them; the children themselves follow as the next nodes written.
        /// </summary>
        static void Node(ByteWriter to, int id, System.Action<ByteWriter> fields, int children)
        {
            var f = new ByteWriter();
            fields?.Invoke(f);
            to.WriteInt(id);
            to.WriteInt(f.Length);
            to.WriteBytes(f.ToBuffer());
            to.WriteInt(children);
        }

        /// root -> sequence -> [a (2 frames, ok), b (1 frame, ok or failing)], written in the layout
        /// Bin2Tree reads, with the string table first.
        internal static byte[] TreeBytes(bool secondOk)
        {
            // The pool collects the leaf names during the node writes and is written out
            // afterwards, so every node has to be written before the table is built.
            var strings = new global::pure.database.ValuePool<string>();
            var nodes = new ByteWriter();
            Node(nodes, ROOT, null, 1);
            Node(nodes, SEQ, f => f.WriteBool(true), 2);
            Node(nodes, LEAF, f => { f.WriteBool(true); ByteArrayTools.WriteString(f, "a", strings); f.WriteInt(2); f.WriteBool(true); }, 0);
            Node(nodes, LEAF, f => { f.WriteBool(true); ByteArrayTools.WriteString(f, "b", strings); f.WriteInt(1); f.WriteBool(secondOk); }, 0);
            var table = new ByteWriter();
            table.WriteInt(strings.Count);
            for (var i = 0; i < strings.Count; i++) table.WriteString(strings[i]);
            var all = new ByteWriter();
            // The string table goes first because the reader needs it to resolve names in the node
            // fields.
            all.WriteChild(table);
            all.WriteBytes(nodes.ToBuffer());
            return all.ToBuffer();
        }

        internal static BehaviorStatus Run(Root root, Out output)
        {
            // The work data taken from the root here is handed back at the end with BackWorkData.
            var input = new In { workData = root.GetWorkData() };
            var status = BehaviorStatus.Running;
            // Ten updates are far more than the two leaves need, since a takes 2 frames and b
            // takes 1; the limit ends a tree that never finishes.
            for (var i = 0; i < 10 && status == BehaviorStatus.Running; i++)
                status = root.Update(input, output);
            root.BackWorkData(input.workData);
            return status;
        }

        // A behaviour tree runs to its result; a failing child fails the sequence
        [Fact]
        public void BehaviourTree_RunsSequenceToItsResult()
        {
            Register();
            var root = Bin2Tree.Read<Root>(TreeBytes(true), "ai");
            // Leaf b, the fourth node written, has hierarchyId 3, which matches counting nodes in
            // write order from 0.
            Assert.Equal(3, ((Seq)root.GetChildAt(0)).GetChildAt(1).hierarchyId);
            var output = new Out();
            Assert.Equal(BehaviorStatus.Success, Run(root, output));
            Assert.Equal(new[] { "start a", "ok a", "start b", "ok b" }, output.log);

            var failing = Bin2Tree.Read<Root>(TreeBytes(false), "ai2");
            output = new Out();
            Assert.Equal(BehaviorStatus.Failure, Run(failing, output));
            // The last log entry shows that b's failure is what failed the sequence.
            Assert.Equal("fail b", output.log[^1]);
        }

        /// A V1 package naming one tree whose page is the whole packed file.
        internal static ByteWriter Package(string name, int size, int fullsize)
        {
            var pages = new ByteWriter();
            // The single page entry holds the hash of the tree name, then 0, the zipped size and
            // the unzipped size.
            pages.WriteInt(GUID.GetHashCode(name));
            pages.WriteInt(0);
            pages.WriteInt(size);
            pages.WriteInt(fullsize);
            var pkg = new ByteWriter();
            // Parse rejects a package that starts with any other value, as the magic check test
            // below shows.
            pkg.WriteUint(0xAB3FF3BA);
            // Version 1 is accepted and version 2 is rejected.
            pkg.WriteInt(1);
            pkg.WriteInt(0);
            pkg.WriteString("tree");
            pkg.WriteChild(pages);
            return pkg;
        }

        // TreePackageV1 parses a package and reads a tree from its zipped page
        [Fact]
        public void TreePackageV1_ParsesPackageAndReadsTree()
        {
            Register();
            var tree = TreeBytes(true);
            var packed = CppZipper.Zip(tree, 6);
            var pkg = Package("boss", packed.Length, tree.Length);

            // readMode is static, so it is saved here and restored in finally to keep other tests
            // unaffected.
            var mode = AssetDB.readMode;
            AssetDB.readMode = AssetReadMode.WebHttp;
            try
            {
                var package = new TreePackageV1(new Asset_Tree()).Parse(pkg.ToBuffer());
                package.SetPackBuffer(packed);
                Assert.True(package.Contains("boss"));
                Assert.False(package.TryGet("other", out _));
                Assert.True(package.TryGet("boss", out var core));
                // The tree returned is keyed by the name it was found under.
                Assert.Equal("boss", core.treeSourceKey);
                Assert.Equal(BehaviorStatus.Success, Run((Root)core, new Out()));
            }
            finally
            {
                AssetDB.readMode = mode;
            }
        }

        [Fact]
        public void TreePackageV1_RejectsBadMagicAndVersion()
        {
            var bad = new ByteWriter();
            bad.WriteUint(1);
            // A first value that is not the magic number throws.
            Assert.ThrowsAny<System.Exception>(() => new TreePackageV1(new Asset_Tree()).Parse(bad.ToBuffer()));
            var ver = new ByteWriter();
            ver.WriteUint(0xAB3FF3BA);
            ver.WriteInt(2);
            // A correct magic number with version 2 still throws.
            Assert.ThrowsAny<System.Exception>(() => new TreePackageV1(new Asset_Tree()).Parse(ver.ToBuffer()));
        }

        /// A state-machine action that finishes at once, counting its runs.
        public class CpxOnce : global::pure.stateMachine.machine.CpxAction
        {
            public int runs;
            protected override void OnStart(global::pure.stateMachine.machine.CpxInput input, global::pure.stateMachine.machine.CpxOutput output) =>
                GetContext<global::pure.stateMachine.machine.RpxZero>(input).status = CompStatus.RUNING;
            protected override BehaviorStatus OnUpdate(global::pure.stateMachine.machine.CpxInput input, global::pure.stateMachine.machine.CpxOutput output)
            {
                // runs is a field on the node, so it counts across every loop and every Update
                // call.
                runs++;
                return BehaviorStatus.Success;
            }
        }

        // A repeat of two loops ends with its child's result and runs the child no more
        [Fact]
        public void CpxRepeat_EndsAfterItsLoops()
        {
            var child = new CpxOnce();
            var repeat = new global::pure.stateMachine.builtin.CpxAct_Repeat { maxLoops = 2 };
            var type = typeof(global::pure.stateMachine.machine.CpxAction);
            // children is non-public, so it is set by reflection to give the repeat node its one
            // child.
            type.GetProperty("children", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(repeat, new global::pure.stateMachine.machine.CpxAction[] { child });
            // Sets the child's hierarchyId to 1, within the work data made below with 2.
            type.GetProperty("hierarchyId").SetValue(child, 1);
            var input = new global::pure.stateMachine.machine.CpxInput { workData = new BtWorkData(2) };
            var output = new global::pure.stateMachine.machine.CpxOutput();
            Assert.Equal(BehaviorStatus.Success, repeat.Update(input, output));
            Assert.Equal(BehaviorStatus.Success, repeat.Update(input, output));
            // After two updates, both returning Success, the child has run exactly twice.
            Assert.Equal(2, child.runs);
        }
    }
}
