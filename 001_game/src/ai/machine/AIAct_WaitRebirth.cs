/*
 * Holds an entity until its rebirth time, measured from when it entered Dead mode. OnStart clears
 * its targets and computes a due time, and OnUpdate completes once the input time reaches it.
 * Entities whose data is not Aux_Npc complete immediately.
 */
using game.ai.entity;
using game.mono.range;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.utils.debug;
using game.mono.data;
using UnityEngine;

namespace game.ai.machine
{
    [CpxAction("ai:waitRebirth")]
    public class AIAct_WaitRebirth : CpxAction
    {
        private sealed class Context : RpxContext
        {
            internal double dueTime;
        }

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            var model = input.GetEntity<IModelEntity>();
            model.targets.Clear();

            if (model.data is not Aux_Npc npc)
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            var deadStart = npc.GetModeTime(ActionMode.Dead);
            if (deadStart <= 0f)
            {
                // A dead-mode time of zero or less falls back to the entity's current time.
                deadStart = model.time.time;
            }

            var delay = npc.rebirthDuration;
            if (delay <= 0f)
            {
                // A rebirth duration of zero or less makes the due time infinite, so the action
                // never completes by time. For example, dying at 12.0 with a duration of 5 gives a
                // due time of 17.0.
                delay = float.PositiveInfinity;
            }

            ctx.dueTime = deadStart + delay;
            ctx.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);

            if (input.now >= ctx.dueTime)
            {
                ctx.status = CompStatus.COMPLETE;
            }

            return ctx.status.Get();
        }
    }
}
