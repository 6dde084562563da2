/*
 * Condition that checks whether the entity's action collection holds a Normal-phase entry for
 * mode. compare defaults to true.
 */
using System;
using game.ai.entity;
using game.mono.data;
using pure.stateMachine.machine;

namespace game.ai.machine.condition.npc
{
    [CpxCondition("ai:hasActionTree")]
    public class AICon_HasActionTree : CpxCondition
    {
        public ActionType mode;
        public Boolean compare = true;

        protected override bool CheckValidate(in TransitionContext ctx)
        {
            IModelEntity entity = ctx.entity as IModelEntity;
            if (entity == null) return false;
            return entity.actionCollection.TryGet(mode, ActionPhase.Normal, out _) == compare;
        }
    }
}
