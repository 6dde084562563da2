/*
 * Behavior-tree action that stays RUNING until the test "entity mode equals `mode`" gives the
 * result in `check`. The test runs in OnStart and on each update while running; once complete, it
 * is not rechecked.
 */
using game.ai.entity;
using game.mono.data;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxAction("ai:checkMode")]
    public class AIAct_BlockOnMode : CpxAction
    {
        public ActionMode mode;

        public bool check;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            IBTContext context = GetContext<RpxZero>(input);

            context.status = CompStatus.RUNING;

            internal_update(context, input.GetEntity<IModelEntity>());
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            IBTContext context = GetContext<RpxZero>(input);

            if (context.status == CompStatus.RUNING)
            {
                internal_update(context, input.GetEntity<IModelEntity>());
            }

            return context.status.Get();
        }

        void internal_update(IBTContext ctx, IModelEntity model)
        {
            // Parsed as (model.mode == mode) == check: with check true it waits for the mode to
            // match, with check false for it to differ.
            if (model.mode == mode == check)
            {
                ctx.status = CompStatus.COMPLETE;
            }
        }
    }
}
