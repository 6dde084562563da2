/*
 * Transition condition that passes when the test of whether the entity's operate mode equals mode
 * matches compare.
 */
using game.ai.client;
using game.ai.entity;
using pure.assetdb;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    [CpxCondition("ai:isOperateMode", ScriptUsage.GameDefined)]
    public class ClientCon_IsOperateMode : CpxCondition
    {
        public OperateMode mode;
        public bool compare;


        private bool get_value(IModelEntity en)
        {
            if (null == en)
            {
                return false;
            }

            // This is an exact equality test; a null entity or one that is not an IModelEntity
            // reads as false, so a compare value of false then passes.
            return en.opMode == mode;
        }

        protected override bool CheckValidate(in TransitionContext ctx)
        {
            return get_value(ctx.entity as IModelEntity) == compare;
        }
    }
}
