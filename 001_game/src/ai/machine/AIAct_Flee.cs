/*
 * Moves an NPC toward an escape position, completing when it arrives. Start first lets the Flee
 * think phase produce a task. If one is produced, it is executed and this action ends. Otherwise
 * the NPC's flee task and escape group supply a position, and an RVO goto runner walks there while
 * updates tick it. If no group or position is available, the entity switches to Back mode and the
 * action completes.
 */
using System;
using game.ai.entity;
using game.ai.personality;
using game.ai.personality.task;
using game.ai.runner;
using game.mono.data;
using game.mono.mono;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;
using UnityEngine;

namespace game.ai.machine
{
    /// <summary>
    /// 朝逃跑域边界点寻路
    /// 没有可逃的位置就切换为返回模式
    /// </summary>
    [CpxAction("ai:flee")]
    public class AIAct_Flee : CpxAction
    {
        public float minDistance;
        public float threshold;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            IModelEntity model = input.GetEntity<IModelEntity>();
            Context ctx = GetContext<Context>(input);
            // Short-circuit order matters: an entity without Aux_Npc completes without thinking,
            // and a task produced by flee ends this action.
            if (!(model.data is Aux_Npc npc) || flee(model, input.now))
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }
            if (!(npc.nextTask is NpcTask_Flee task))
            {
                throw new Exception("flee task is lost");
            }
            EscapeGroup_Dll group = npc.escapeGroup;
            // The escape query is based on the position of the entity the task flees from,
            // together with minDistance.
            if (group && group.TryGetEscapePosition(task.awayfrom.position, minDistance, out Vector3 target))
            {
                ctx.runner = GotoPositionRunner_RVO.Get();
                ctx.runner.Set(model, target);
                ctx.runner.Enter();
                ctx.status = CompStatus.RUNING;
            }
            else
            {
                model.mode = ActionMode.Back;
                ctx.status = CompStatus.COMPLETE;
            }
        }

        /// <summary>
        /// Returns true only when the Flee think phase yields an NpcTask, which is executed right
        /// away.
        /// </summary>
        private static bool flee(IModelEntity model, double now)
        {
            if (model.thinkCollection.Think(ThinkPhase.Flee, now) is NpcTask task)
            {
                task.Execute(model);
                return true;
            }
            return false;
        }

        /// <summary>
        /// When the runner finishes, it is exited and cleared so Clean does not exit it a second
        /// time.
        /// </summary>
        private static void tick(Context ctx, CpxInput input)
        {
            if (ctx.status == CompStatus.RUNING)
            {
                ctx.runner.Tick(input.now);
                if (ctx.runner.Done)
                {
                    ctx.runner.Exit();
                    ctx.runner = null;
                    ctx.status = CompStatus.COMPLETE;
                }
            }
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            Context ctx = GetContext<Context>(input);
            tick(ctx, input);
            return ctx.status.Get();
        }

        private sealed class Context : RpxContext
        {
            internal GotoPositionRunner_RVO runner;

            /// <summary>
            /// Exits a runner that is still moving when the action is interrupted.
            /// </summary>
            protected override void Clean()
            {
                if (runner != null)
                {
                    runner.Exit();
                    runner = null;
                }
            }
        }
    }
}
