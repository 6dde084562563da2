using dorlabex.ai.entity;
using game.ai.entity;
using game.ai.personality;
using game.ai.personality.task;
using game.mono.data;
using game.lua;
using game.ai.machine;
using game.ai.machine.condition.core;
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

        // The visibility aux the node attaches carries the setting the node was given
        [Fact]
        public void AddVisibilityAux_AttachesTheConfiguredSetting()
        {
            var e = GameAiWorld.Create(0x7907);
            var input = new CpxInput { workData = new BtWorkData(1), entity = e };
            new AIAct_AddVisibilityAux { setting = VisibleSetting.Hide }.Update(input, new CpxOutput());
            Assert.Equal(VisibleSetting.Hide, e.GetAttach<Aux_Visibility>().setting);
            BridgeCallEntity.Dispose(0x7907);
        }
    }
}
