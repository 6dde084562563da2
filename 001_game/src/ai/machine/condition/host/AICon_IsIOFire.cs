/*
 * Condition that is true when the entity has a Fire operation whose slot is active, compared with
 * compare.
 */
using game.ai.entity;
using pure.stateMachine.machine;
using pure.utils.debug;

namespace game.ai.machine.condition.host
{
    [CpxCondition("ai:isIoFire")]
    public class AICon_IsIOFire : CpxCondition
    {
        public bool compare;

        protected override bool CheckValidate(in TransitionContext ctx)
        {
            OperationCollection operation;
            var entity = ctx.entity as IModelEntity;
            if (entity != null)
                operation = entity.operation;
            else
                return false;

            // Because of short-circuiting, GetSlotActive is only called once a Fire operation was
            // found.
            var fireActive = operation.TryGet(OperationCode.Fire, out var model) &&
                       operation.GetSlotActive(model.slot);
            
            return compare == fireActive;
        }
    }
}
