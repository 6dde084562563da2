/*
 * Condition that checks whether the target of the given TargetType matches entityType and is in
 * targetMode, compared with compare.
 */
using System;
using game.ai.entity;
using pure.stateMachine.machine;
using game.mono.data;

namespace game.ai.machine.condition.core
{
    [CpxCondition("ai:targetMode")]
    public class AICon_TargetMode : CpxCondition
    {
        public bool compare;
        public TargetType type;
        public EntityType entityType;

        /// <summary>
        /// Defaults to Dead, so an unset condition checks whether the target is dead.
        /// </summary>
        public ActionMode targetMode = ActionMode.Dead;

        private Boolean is_mode(IModelEntity self)
        {
            var findTarget = self.targets.Get(type);
            // A missing, disposed or wrong-type target counts as not in the mode, so compare =
            // false passes.
            if (findTarget == null || findTarget.isDisposed)
                return false;
            if ((findTarget.entityType & entityType) == 0) return false;
            return findTarget.mode == this.targetMode;
        }

        protected override Boolean CheckValidate(in TransitionContext ctx)
        {
            var entity = ctx.entity as IModelEntity;
            if (entity == null) return false;
            return is_mode(entity) == compare;
        }
    }
}
