/*
 * Condition that checks whether the entity's buff flags share any bit with mode and compares the
 * result with compare.
 */
using game.ai.entity;
using game.mono.data;
using pure.stateMachine.machine;

namespace game.ai.machine.condition.core
{
    [CpxCondition("ai:hasBuff")]
    public class AICon_HasBuff : CpxCondition
    {
        public BuffControlMode mode;
        public bool compare;

        protected override bool CheckValidate(in TransitionContext ctx)
        {
            var entity = ctx.entity as IModelEntity;
            if (entity == null) return false;
            // When mode holds several flags, one matching bit is enough.
            return ((entity.buffMode & mode) != 0) == compare;
        }
    }
}
