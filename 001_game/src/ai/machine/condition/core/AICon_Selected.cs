/*
 * Condition that is true when this entity's id sits in the Current target slot of the followed
 * host, compared with compare.
 */
using game.ai.entity;
using game.manager;
using pure.utils.debug;
using pure.stateMachine.machine;

namespace game.ai.machine.condition.core
{
    [CpxCondition("ai:isSelected")]
    public class AICon_Selected : CpxCondition
    {
        public bool compare;

        protected override bool CheckValidate(in TransitionContext ctx)
        {
            var entity = ctx.entity as IModelEntity;
            if (entity == null) return false;
            var host = SceneCenter.followTarget as IModelEntity;
            // A host that is missing or not a model entity counts as not selected.
            return (host != null && host.targets.GetSlot(TargetType.Current) == entity.id) == compare;
        }
    }
}
