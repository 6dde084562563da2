/*
 * Transition condition that passes when the entity's force-moving state equals compare.
 */
using game.ai.client;
using game.ai.entity;
using pure.assetdb;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxCondition("ai:isForceMove", ScriptUsage.GameDefined)]
    public class ClientCon_IsForceMove : CpxCondition
    {
        public AutoMode mode;
        public bool compare;


        private static bool get_value(IModelEntity en)
        {
            if (null == en)
            {
                return false;
            }

            // A null entity or an operation without a receiver reads as not force moving, so a
            // compare value of false passes.
            return en.operation.receiver?.forceMoving ?? false;
        }

        protected override bool CheckValidate(in TransitionContext ctx)
        {
            return get_value(ctx.entity as IModelEntity) == compare;
        }
    }
}
