/*
 * Condition that is true when the entity's Move operation has io flags sharing any bit with
 * action, compared with compare.
 */
using game.ai.entity;
using pure.stateMachine.machine;
using pure.utils.enumeration;
using pure.utils.input;

namespace game.ai.machine.condition.host
{
    [CpxCondition("ai:isIoMove")]
    public class AICon_IsIOMove : CpxCondition
    {
        public IOAction action;
        public bool compare;

        protected override bool CheckValidate(in TransitionContext ctx)
        {
            var entity = ctx.entity as IModelEntity;
            if (entity == null) return false;
            var moving = entity.operation.TryGet(OperationCode.Move, out var model) && (model.io & action) != 0;
            return compare == moving;
        }
    }
}
