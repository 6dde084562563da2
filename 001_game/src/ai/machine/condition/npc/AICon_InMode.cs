/*
 * Condition that checks whether the entity's action mode equals mode, compared with compare.
 */
using game.ai.entity;
using game.mono.data;
using pure.stateMachine.machine;

namespace game.ai.machine.condition.npc
{
    [CpxCondition("ai:inMode")]
    public class AICon_InMode : CpxCondition
    {
        public ActionMode mode;
        public bool compare;

        protected override bool CheckValidate(in TransitionContext ctx)
        {
            var entity = ctx.entity as IModelEntity;
            if (entity == null) return false;
            return (entity.mode == mode) == compare;
        }
    }
}
