/*
 * Condition that is true when the readiness of the entity's next attack equals compare. A missing
 * next attack counts as not ready.
 */
using pure.stateMachine.machine;
using game.ai.entity;

namespace game.ai.machine.condition.core
{
    [CpxCondition("ai:hasAttackVO")]
    public class AICon_HasAttackVO : CpxCondition
    {
        public bool compare;

        protected override bool CheckValidate(in TransitionContext ctx)
        {
            var entity = ctx.entity as IModelEntity;
            if (entity == null) return false;
            
            var akVo = entity.attackCollection.next;
            return (akVo?.ready ?? false) == compare;
        }
    }
}
