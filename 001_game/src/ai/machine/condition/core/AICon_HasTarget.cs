/*
 * Condition that checks for a usable target of the given TargetType that overlaps entityType, and
 * compares the result with compare.
 */
using game.ai.entity;
using game.mono.data;
using pure.stateMachine.machine;
using game.lua;
using pure.utils.debug;

namespace game.ai.machine.condition.core
{
    [CpxCondition("ai:hasTarget")]
    public class AICon_HasTarget : CpxCondition
    {
        public bool compare;
        public TargetType type;
        public EntityType entityType;
        public bool includeExecute; 
        
        protected override bool CheckValidate(in TransitionContext ctx)
        {
            var entity = ctx.entity as IModelEntity;
            if (entity == null) return false;
            return check_target(entity) == compare;
        }

        /// <summary>
        /// A missing, disposed or dead target counts as no target, so compare = false passes for
        /// it.
        /// </summary>
        private bool check_target(IModelEntity model)
        {
            var findTarget = model.targets.Get(type);
            if (findTarget == null || findTarget.isDisposed) return false;

            var mode = findTarget.mode;
            if (mode == ActionMode.Dead ||
                mode == ActionMode.Dead ||
                mode == ActionMode.Dead) return false;

            // Unless includeExecute is set, a target being executed counts only for the entity that is its executor.
            if (mode == ActionMode.Execute && !includeExecute &&
                findTarget.targets.GetSlot(TargetType.Executor) != model.id)
                return false;

            // The target qualifies if it shares any entity type bit with entityType.
            return (findTarget.entityType & entityType) != 0;
        }
    }
}
