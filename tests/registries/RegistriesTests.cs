using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using game.ai.entity;
using game.ai.machine;
using game.ai.scenetree;
using pure.assetdb;
using pure.database;
using pure.database.tree;
using pure.refactor.serialize;
using pure.stateMachine.builtin;
using pure.stateMachine.core;
using pure.stateMachine.machine;
using pure.ticker;
using pure.utils.enumeration;
using registerWrap;
using Xunit;

namespace tests.registries
{
    /// Runs the registries as GameActivity has BindRunner run them, on empty factory tables (other
    /// tests register readers of their own under the built-in keys), and puts the tables back after.
    sealed class BoundRegistries : IDisposable
    {
        static readonly FieldInfo[] s_tables =
        {
            F(typeof(CpxMachineFactory), "s_action_factory"), F(typeof(CpxMachineFactory), "s_condition_factory"),
            F(typeof(CpxMachineFactory), "s_readers"), F(typeof(TreeFactory), "s_types"),
        };
        static readonly FieldInfo[] s_flags =
        {
            F(typeof(MachineWrap), "register"), F(typeof(TreeWrap), "register"), F(typeof(PropertyWrap), "register"),
            F(typeof(BindRunner), "bindes"),
        };
        readonly List<DictionaryEntry[]> _tables = new List<DictionaryEntry[]>();
        readonly object[] _flags;

        static FieldInfo F(Type t, string name) => t.GetField(name, BindingFlags.NonPublic | BindingFlags.Static);

        public BoundRegistries()
        {
            foreach (var f in s_tables)
            {
                var d = (IDictionary) f.GetValue(null);
                var saved = new DictionaryEntry[d.Count];
                d.CopyTo(saved, 0);
                _tables.Add(saved);
                d.Clear();
            }
            _flags = Array.ConvertAll(s_flags, f => f.GetValue(null));
            foreach (var f in s_flags)
                f.SetValue(null, f.FieldType == typeof(bool) ? false : Activator.CreateInstance(f.FieldType));
            BindRunner.Add(BindMethod.StateMachine, MachineWrap.Init);
            BindRunner.Add(BindMethod.BehaveTree, TreeWrap.Init);
            BindRunner.Add(BindMethod.KeyValue, PropertyWrap.Init);
            new BindRunner(BindMethod.StateMachine | BindMethod.BehaveTree | BindMethod.KeyValue).Bind();
        }

        public void Dispose()
        {
            for (var i = 0; i < s_tables.Length; i++)
            {
                var d = (IDictionary) s_tables[i].GetValue(null);
                d.Clear();
                foreach (var e in _tables[i]) d.Add(e.Key, e.Value);
            }
            for (var i = 0; i < s_flags.Length; i++) s_flags[i].SetValue(null, _flags[i]);
        }
    }

    public class RegistriesTests
    {
        const int HOST_STAND = -1207778194, DELAY = 1558363373, SET_PARAM = 807188332, ON_PARAM = 1409768428;
        const int SCENE_ROOT = 2046374672, COUNT_ON_NAV_LAYER = -742143890;

        sealed class Host : ComplexEntity
        {
            public override void Initialize() { }
        }

        readonly ValuePool<string> _pool = new ValuePool<string>();

        static ByteWriter W(Action<ByteWriter> write)
        {
            var w = new ByteWriter();
            write(w);
            return w;
        }

        void Str(ByteWriter w, string s) => ByteArrayTools.WriteString(w, s, _pool);

        /// A node of a state: code, uuid, then its fields as the registered reader reads them.
        ByteWriter Node(int code, long uuid, Action<ByteWriter> fields) =>
            W(n => { n.WriteInt(code); n.WriteLong(uuid); n.WriteChild(W(fields)); });

        /// stateName, isDefault, isEnter, priority: the fields every state reads.
        void StateFields(ByteWriter f, string name, bool enter)
        {
            Str(f, name); f.WriteBool(enter); f.WriteBool(enter); f.WriteInt(0);
        }

        ByteWriter State(long uuid, string name, bool enter, int loops, ByteWriter[] actions, params ByteWriter[] transitions) => W(s =>
        {
            s.WriteInt(MachineKey.kStateAction);
            s.WriteLong(uuid);
            s.WriteChild(W(f => { StateFields(f, name, enter); f.WriteBool(false); f.WriteInt(loops); }));
            s.WriteChild(W(a => { a.WriteInt(actions.Length); foreach (var x in actions) a.WriteChild(x); }));
            s.WriteChild(W(t => { t.WriteInt(transitions.Length); foreach (var x in transitions) t.WriteChild(x); }));
        });

        /// A controller as CpxDecoder.DecodeSingle reads it: string pool, then the controller with
        /// one Float parameter "hp" (uuid 40) and one machine of the given states and an any state.
        byte[] Controller(params ByteWriter[] states)
        {
            var ctl = W(c =>
            {
                Str(c, "registries_test");
                Str(c, null);
                c.WriteChild(W(p =>
                {
                    p.WriteInt(1);
                    p.WriteChild(W(x =>
                    {
                        x.WriteLong(40);
                        x.WriteChild(W(f => { Str(f, "hp"); f.WriteInt(0); f.WriteInt((int) CpxParameterType.Float); f.WriteFloat(0); }));
                    }));
                }));
                c.WriteChild(W(ms => { ms.WriteInt(1); ms.WriteChild(W(m =>
                {
                    m.WriteLong(1);
                    Str(m, "main");
                    m.WriteInt(states.Length + 1);
                    m.WriteChild(W(any =>
                    {
                        any.WriteInt(MachineKey.kStateAny);
                        any.WriteLong(5);
                        any.WriteChild(W(f => StateFields(f, "any", false)));
                        any.WriteChild(W(t => t.WriteInt(0)));
                    }));
                    foreach (var s in states) m.WriteChild(s);
                })); }));
            });
            var strings = W(s => { for (var i = 0; i < _pool.Count; i++) s.WriteString(_pool[i]); });
            return W(a => { a.WriteChild(strings); a.WriteChild(ctl); }).ToBuffer();
        }

        // job 44: after BindRunner runs the registries, a machine's action and a tree's node are
        // made by their ids and read from their bytes (with PropertyWrap's struct reader)
        [Fact]
        public void Bind_MakesMachineAndTreeNodesByIdFromTheirBytes()
        {
            using var _ = new BoundRegistries();
            // a later Init registers nothing again (the factory refuses a second reader for a key)
            MachineWrap.Init();
            var stand = Node(HOST_STAND, 3, f => { f.WriteInt(7); Str(f, "idle"); f.WriteFloat(1.5f); f.WriteInt(2); f.WriteInt(4); f.WriteInt(6); });
            var ctl = CpxDecoder.DecodeSingle(Controller(State(10, "stand", true, 1, new[] { stand })));
            var state = (CpxState_Action) ctl.machines[0].enterState;
            Assert.Equal("stand", state.stateName);
            var action = Assert.IsType<HostAct_Stand>(state.actions[0]);
            Assert.Equal((7, "idle", 1.5f), (action.priority, action.notifyCommand, action.updateInterval));
            Assert.Equal(new[] { 4, 6 }, action.weights);

            var fields = W(f =>
            {
                f.WriteBool(true); f.WriteInt(3); f.WriteInt((int) ValueCompareType.Great); f.WriteInt(2);
                f.WriteInt((int) EntityType.Npc); f.WriteInt(1); f.WriteInt((int) TargetMode.AsignNpc); f.WriteInt(12); f.WriteBool(true);
            });
            var tree = W(t =>
            {
                t.WriteChild(W(s => s.WriteInt(0)));
                t.WriteInt(SCENE_ROOT); t.WriteInt(0); t.WriteInt(1);
                t.WriteInt(COUNT_ON_NAV_LAYER); t.WriteInt(fields.Length); t.WriteBytes(fields.ToBuffer()); t.WriteInt(0);
            });
            var root = Bin2Tree.Read<SceneActRoot>(tree.ToBuffer(), "scene_test");
            var node = Assert.IsType<SceneAct_CountOnNavLayer>(root.GetChildAt(0));
            Assert.Equal((3, ValueCompareType.Great, 2, EntityType.Npc, true), (node.layer, node.compare, node.count, node.entityType, node.untilSuccess));
            Assert.Equal(new TargetObject { mode = TargetMode.AsignNpc, id = 12 }, Assert.Single(node.excludeList));
        }

        // job 17: a decoded controller runs its built-in nodes: "wait" delays, then sets hp to 5;
        // the parameter condition (hp > 3) takes the machine to "done", which sets hp to 9
        [Fact]
        public void Controller_RunsBuiltinActionsAndConditionsToTheirResult()
        {
            using var _ = new BoundRegistries();
            var set = (Func<long, float, ByteWriter>) ((uuid, v) => Node(SET_PARAM, uuid, f => { f.WriteInt(0); f.WriteLong(40); f.WriteFloat(v); }));
            var toDone = W(t =>
            {
                t.WriteLong(30); t.WriteLong(10); t.WriteLong(20);
                t.WriteChild(W(f =>
                {
                    f.WriteInt((int) CpxTransition.SelectMode.Or); f.WriteBool(false); f.WriteBool(false); f.WriteBool(false);
                    f.WriteInt((int) CpxTransition.CheckMode.End); f.WriteInt(0); f.WriteBool(false);
                }));
                t.WriteInt(1);
                t.WriteChild(Node(ON_PARAM, 31, f => { f.WriteBool(false); Str(f, null); f.WriteLong(40); f.WriteFloat(3); f.WriteInt((int) ValueCompareType.Great); }));
            });
            var bytes = Controller(
                State(10, "wait", true, 1, new[] { Node(DELAY, 11, f => { f.WriteInt(0); f.WriteFloat(1); }), set(12, 5) }, toDone),
                State(20, "done", false, 0, new[] { set(21, 9) }));
            var host = new Host { time = new TimeVo { time = 10 } };
            var rpx = host.runtimeController;
            rpx.ChangeSource(CpxDecoder.DecodeSingle(bytes));
            var hp = "hp".GetHashCode();

            host.time = new TimeVo { time = 10.5 };
            rpx.UpdateNow(10.5);
            Assert.Equal(("wait", 0f), (rpx.GetRunningStateAt(0).source.stateName, rpx.GetParam().GetFloat(hp)));
            host.time = new TimeVo { time = 11 };
            rpx.UpdateNow(11);
            rpx.UpdateNow(11);
            Assert.Equal(("done", 9f), (rpx.GetRunningStateAt(0).source.stateName, rpx.GetParam().GetFloat(hp)));
        }
    }
}
