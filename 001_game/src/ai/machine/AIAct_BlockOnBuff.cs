/*
 * Behavior-tree action that waits, in RUNING, until has_buff(model) equals `check`. The test runs
 * in OnStart and on each update while still running. After it completes, OnUpdate only reports
 * COMPLETE. For example, mode Blind with check false completes once the Blind flag has cleared.
 */
using game.ai.entity;
using game.mono.data;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxAction("ai:blockbuff")]
    public class AIAct_BlockOnBuff : CpxAction
    {
        public BuffControlMode mode;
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
            if (has_buff(model) == check)
            {
                ctx.status = CompStatus.COMPLETE;
            }
        }

        /// <summary>
        /// A zero `mode` means "no buff at all": it is true only when buffMode is zero. Otherwise
        /// it is true when any flag is shared with `mode`.
        /// </summary>
        bool has_buff(IModelEntity model)
        {
            if (mode == 0)
                return model.buffMode == 0;
            return (model.buffMode & mode) != 0;
        }
    }
}
