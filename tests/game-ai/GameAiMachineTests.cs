using dorlabex.ai.entity;
using game.ai.entity;
using game.ai.personality;
using game.ai.personality.task;
using game.mono.data;
using game.lua;
using game.ai.machine;
using game.ai.machine.condition.core;
using game.manager;
using game.mono.range;
using pure.behavior;
using pure.stateMachine.machine;
using Xunit;
using static tests.game_ai.GameAiTrees;

namespace tests.game_ai
{
    [Collection("game-ai")]
    public class GameAiMachineTests
    {
        const int SET_MODE = 1597437907;

        // Lua gives an entity the machine of a machine data asset; its entered state runs
        // the ai:setMode action on the next frame
        [Fact]
        public void CreateMachine_RunsTheMachinesActions()
        {
            var e = GameAiWorld.Create(0x7901);
            RunMachine(0x7901, "npc_test", SET_MODE, f =>
            {
                f.WriteInt(0);
                f.WriteInt((int) ActionMode.Attack);
            });
            Assert.Equal(ActionMode.Attack, e.mode);
            BridgeCallEntity.Dispose(0x7901);
        }

        // The clear-all-tasks action succeeds once it has cleared the tasks, so the actions after
        // it still run
        [Fact]
        public void ClearAllTask_Succeeds()
        {
            var input = new CpxInput { workData = new BtWorkData(1) };
            Assert.Equal(BehaviorStatus.Success, new HostAct_ClearTask().Update(input, new CpxOutput()));
        }

        // With includeExecute set, a target that another entity is executing still counts
        [Fact]
        public void HasTarget_IncludeExecuteCountsATargetExecutedByAnother()
        {
            var me = GameAiWorld.Create(0x7902);
            var target = GameAiWorld.CreateNpc(0x7903, UnityEngine.Vector3.zero, Relation.Enemy);
            var executor = GameAiWorld.Create(0x7904);
            me.targets.Set(TargetType.Current, target);
            target.targets.Set(TargetType.Executor, executor);
            target.mode = ActionMode.Execute;
            var con = new AICon_HasTarget { compare = true, type = TargetType.Current, entityType = EntityType.Npc, includeExecute = true };
            Assert.True(con.IsValidate(new TransitionContext { entity = me }));
            foreach (var id in new long[] { 0x7902, 0x7903, 0x7904 }) BridgeCallEntity.Dispose(id);
        }

        // A caller whose only guard nearby cannot take the alarm (not an NPC) has no one left to
        // call, so the call ends instead of chasing on with no runner
        [Fact]
        public void CallPolice_EndsWhenNoGuardTakesTheAlarm()
        {
            var caller = GameAiWorld.CreateNpc(0x7905, UnityEngine.Vector3.zero, Relation.Ally);
            var guard = GameAiWorld.CreateNpc(0x7906, new UnityEngine.Vector3(1, 0, 0), Relation.Ally);
            var task = (NpcTask) System.Activator.CreateInstance(typeof(NpcTask).Assembly.GetType("game.ai.personality.task.NpcTask_CallPolice"));
            task.GetType().GetField("count").SetValue(task, 1);
            ((Aux_Npc) caller.data).nextTask = task;
            WithTreeAsset("alarm", Bytes(N(-459799065)), () =>
            {
                BridgeCallBuff.SetThink(0x7906, 3, 100, (int) ThinkPhase.ReceiveAlarm, "ai/alarm.tree");
                BridgeCallEntity.SetType(0x7906, (int) EntityType.Player);
                var input = new CpxInput { workData = new BtWorkData(1), entity = caller, now = 1 };
                Assert.Equal(BehaviorStatus.Success, new AIAct_CallPolice { threshold = 5, interval = 1 }.Update(input, new CpxOutput()));
            });
            foreach (var id in new long[] { 0x7905, 0x7906 }) BridgeCallEntity.Dispose(id);
        }

        /// A scene act tree whose one node sets the mode to Attack.
        static GameAiSceneTreeTests.ActData AttackModeTree(string name)
        {
            var data = new UnityEngine.GameObject(name).AddComponent<GameAiSceneTreeTests.ActData>();
            data.SetData(Bytes(N(GameAiSceneTreeTests.ROOT, 1), N(GameAiSceneTreeTests.CHANGE_MODE, 0, f => f.WriteInt((int) ActionMode.Attack))));
            return data;
        }

        /// Updates act on npc a frame at a time, at most nine, while it runs; gives its last status.
        static BehaviorStatus RunFrames(CpxAction act, IModelEntity npc)
        {
            var input = new CpxInput { workData = new BtWorkData(1), entity = npc };
            var status = BehaviorStatus.Running;
            for (var i = 1; i < 10 && status == BehaviorStatus.Running; i++)
            {
                GameAiWorld.Frame(input.now = i);
                status = act.Update(input, new CpxOutput());
            }
            return status;
        }

        // A message the think turns down plays the reject tree, and once that tree is done the
        // receiver goes idle
        [Fact]
        public void ReceiveMessage_GoesIdleAfterTheRejectTree()
        {
            var npc = GameAiWorld.CreateNpc(0x7907, UnityEngine.Vector3.zero, Relation.Ally);
            npc.actionCollection.Change(ActionType.ReceiveHelp, ActionPhase.Rejfect, AttackModeTree("reject"));
            WithTreeAsset("refuse", Bytes(N(-459799065)), () =>
            {
                BridgeCallBuff.SetThink(0x7907, 3, 100, (int) ThinkPhase.ReceiveHelp, "ai/refuse.tree");
                var act = new AIAct_ReceiveMessage { think = ThinkPhase.ReceiveHelp, action = ActionType.ReceiveHelp };
                Assert.Equal(BehaviorStatus.Success, RunFrames(act, npc));
            });
            Assert.Equal(ActionMode.Idle, npc.mode);
            BridgeCallEntity.Dispose(0x7907);
        }

        // A call for help whose scene act plays first, with nobody idle in range to ask once it
        // ends, goes on to investigate as the call-help task came from
        [Fact]
        public void CallHelp_InvestigatesWhenNobodyIsAroundAfterTheSceneAct()
        {
            var aoi = SceneCenter.aoi;
            SceneCenter.aoi = new AOI_QTree();
            var npc = GameAiWorld.CreateNpc(0x7908, UnityEngine.Vector3.zero, Relation.Ally,
                n => n.rangeSetting = new[] { new Range_Npc { usage = NpcRangeUsage.CallHelp } });
            npc.actionCollection.Change(ActionType.CallHelp, ActionPhase.Normal, AttackModeTree("callhelp"));
            var tasks = typeof(NpcTask).Assembly;
            var investigate = (NpcTask) System.Activator.CreateInstance(tasks.GetType("game.ai.personality.task.NpcTask_Investigate"));
            var callHelp = (NpcTask) System.Activator.CreateInstance(tasks.GetType("game.ai.personality.task.NpcTask_CallHelp"));
            callHelp.GetType().GetField("source").SetValue(callHelp, investigate);
            ((Aux_Npc) npc.data).nextTask = callHelp;
            var act = new AIAct_CallHelp();
            Assert.Equal(BehaviorStatus.Success, RunFrames(act, npc));
            Assert.Same(investigate, ((Aux_Npc) npc.data).nextTask);
            Assert.Equal(ActionMode.Investigate, npc.mode);
            BridgeCallEntity.Dispose(0x7908);
            SceneCenter.aoi = aoi;
        }

        // The visibility aux the node attaches carries the setting the node was given
        [Fact]
        public void AddVisibilityAux_AttachesTheConfiguredSetting()
        {
            var e = GameAiWorld.Create(0x7909);
            var input = new CpxInput { workData = new BtWorkData(1), entity = e };
            new AIAct_AddVisibilityAux { setting = VisibleSetting.Hide }.Update(input, new CpxOutput());
            Assert.Equal(VisibleSetting.Hide, e.GetAttach<Aux_Visibility>().setting);
            BridgeCallEntity.Dispose(0x7909);
        }
    }
}
