/*
 * Tests the registries that turn node ids and bytes into machine actions and tree nodes. The tests
 * build bytes with the MachineBytes and GameAiTrees helpers, then decode them with CpxDecoder and
 * Bin2Tree. The first test checks the fields that are read back. The second test drives a decoded
 * controller through a Host's clock and runtimeController, and checks the running state and the hp
 * parameter after each update.
 */
using System;
using game.ai.entity;
using game.ai.machine;
using game.ai.scenetree;
using pure.database.tree;
using pure.refactor.serialize;
using pure.stateMachine.builtin;
using pure.stateMachine.core;
using pure.stateMachine.machine;
using pure.ticker;
using pure.utils.enumeration;
using registerWrap;
using tests.game_ai;
using Xunit;

namespace tests.registries
{
    public class RegistriesTests
    {
        /// <summary>
        /// Node ids passed to the byte builders: HOST_STAND and the two scene ids in the first
        /// test, and DELAY, SET_PARAM and ON_PARAM in the second.
        /// </summary>
        const int HOST_STAND = -1207778194, DELAY = 1558363373, SET_PARAM = 807188332, ON_PARAM = 1409768428;
        const int SCENE_ROOT = 2046374672, COUNT_ON_NAV_LAYER = -742143890;

        /// <summary>
        /// A minimal entity whose Initialize does nothing; the second test only needs its time and
        /// runtimeController.
        /// </summary>
        sealed class Host : ComplexEntity
        {
            public override void Initialize() { }
        }

        // After BindRunner runs the registries, a machine's action and a tree's node are
        // made by their ids and read from their bytes (with PropertyWrap's struct reader)
        [Fact]
        public void Bind_MakesMachineAndTreeNodesByIdFromTheirBytes()
        {
            var m = new MachineBytes();
            // a later Init registers nothing again (the factory refuses a second reader for a key)
            MachineWrap.Init();
            // The 2 written before 4 and 6 is consumed along with them, and the check below
            // expects weights to be exactly {4, 6}.
            var stand = m.Node(HOST_STAND, 3, f => { f.WriteInt(7); m.Str(f, "idle"); f.WriteFloat(1.5f); f.WriteInt(2); f.WriteInt(4); f.WriteInt(6); });
            var ctl = CpxDecoder.DecodeSingle(m.Bytes(m.Controller("registries_test", "hp", CpxParameterType.Float,
                m.State(10, "stand", true, 1, new[] { stand }))));
            // The single state is made the machine's enterState, so it can be cast straight to its
            // action-state type.
            var state = (CpxState_Action) ctl.machines[0].enterState;
            Assert.Equal("stand", state.stateName);
            var action = Assert.IsType<HostAct_Stand>(state.actions[0]);
            Assert.Equal((7, "idle", 1.5f), (action.priority, action.notifyCommand, action.updateInterval));
            Assert.Equal(new[] { 4, 6 }, action.weights);

            // GameAiTrees.N takes a child count: the root is written with 1, and GetChildAt(0)
            // below expects the count node there.
            var tree = GameAiTrees.Bytes(GameAiTrees.N(SCENE_ROOT, 1), GameAiTrees.N(COUNT_ON_NAV_LAYER, 0, f =>
            {
                f.WriteInt(3); f.WriteInt((int) ValueCompareType.Great); f.WriteInt(2);
                // The 1 comes before one target (AsignNpc, 12), which is why excludeList holds a
                // single element.
                f.WriteInt((int) EntityType.Npc); f.WriteInt(1); f.WriteInt((int) TargetMode.AsignNpc); f.WriteInt(12); f.WriteBool(true);
            }));
            var root = Bin2Tree.Read<SceneActRoot>(tree, "scene_test");
            var node = Assert.IsType<SceneAct_CountOnNavLayer>(root.GetChildAt(0));
            Assert.Equal((3, ValueCompareType.Great, 2, EntityType.Npc, true), (node.layer, node.compare, node.count, node.entityType, node.untilSuccess));
            Assert.Equal(new TargetObject { mode = TargetMode.AsignNpc, id = 12 }, Assert.Single(node.excludeList));
        }

        // A decoded controller runs its built-in nodes: "wait" delays, then sets hp to 5;
        // the parameter condition (hp > 3) takes the machine to "done", which sets hp to 9
        [Fact]
        public void Controller_RunsBuiltinActionsAndConditionsToTheirResult()
        {
            var m = new MachineBytes();
            // Every setter writes the same 40 that the ON_PARAM condition reads, so the condition
            // sees the values the setters write.
            var set = (Func<long, float, ByteWriter>) ((uuid, v) => m.Node(SET_PARAM, uuid, f => { f.WriteInt(0); f.WriteLong(40); f.WriteFloat(v); }));
            // Transition 30 leads from state 10 to state 20 and passes when the value is Great
            // than 3. After the setter writes 5 (5 > 3), it holds.
            var toDone = m.Transition(30, 10, 20, CpxTransition.CheckMode.End,
                m.Node(ON_PARAM, 31, f => { f.WriteBool(false); m.Str(f, null); f.WriteLong(40); f.WriteFloat(3); f.WriteInt((int) ValueCompareType.Great); }));
            var bytes = m.Bytes(m.Controller("registries_test", "hp", CpxParameterType.Float,
                m.State(10, "wait", true, 1, new[] { m.Node(DELAY, 11, f => { f.WriteInt(0); f.WriteFloat(1); }), set(12, 5) }, toDone),
                m.State(20, "done", false, 0, new[] { set(21, 9) })));
            // The clock is set to 10 before ChangeSource, so the delay of 1 runs from 10 and ends
            // at 11.
            var host = new Host { time = new TimeVo { time = 10 } };
            var rpx = host.runtimeController;
            rpx.ChangeSource(CpxDecoder.DecodeSingle(bytes));
            // Parameters are looked up by the name's hash code, the same way the controller keys
            // "hp".
            var hp = "hp".GetHashCode();

            host.time = new TimeVo { time = 10.5 };
            // At 10.5 the delay is only half over, so the setter has not run yet and hp is still
            // 0.
            rpx.UpdateNow(10.5);
            Assert.Equal(("wait", 0f), (rpx.GetRunningStateAt(0).source.stateName, rpx.GetParam().GetFloat(hp)));
            host.time = new TimeVo { time = 11 };
            // At 11 the delay has fully passed. The test updates twice at that same time before it
            // expects "done" with hp 9.
            rpx.UpdateNow(11);
            rpx.UpdateNow(11);
            Assert.Equal(("done", 9f), (rpx.GetRunningStateAt(0).source.stateName, rpx.GetParam().GetFloat(hp)));
        }
    }
}
