/*
 * Behavior-tree action that stays RUNING until the entity's force-move state equals `check`. With
 * check true it waits for a force move to begin; with check false it waits for one to end. The
 * test runs in OnStart and on each update while running. After that, OnUpdate only reports
 * COMPLETE.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    /// <summary>
    /// behavior for ai entity, check if entity running forcemove
    /// </summary>
    [CpxAction("ai:blockForceMove", pure.assetdb.ScriptUsage.BehaviorTree)]
    public class AIAct_BlockOnFoceMove : CpxAction
    {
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
            if (is_moving(model) == check)
            {
                ctx.status = CompStatus.COMPLETE;
            }
        }

        static bool is_moving(IModelEntity en)
        {
            // An entity with no receiver counts as not moving, so with check false the action
            // completes at once.
            return en.operation.receiver?.forceMoving ?? false;
        }
    }
}
