/*
 * Condition that is true only when Teleport_Dll finds a teleport under the entity. It has no
 * compare field, so it cannot be inverted.
 */
using UnityEngine;
using pure.stateMachine.machine;
using pure.utils.debug;
using game.ai.entity;
using game.mono.mono;

namespace game.ai.machine.condition.core
{
    [CpxCondition("hasteleport")]
    public class AICon_HasTeleport : CpxCondition
    {
        protected override bool CheckValidate(in TransitionContext ctx)
        {
            var entity = ctx.entity as IModelEntity;
            if (entity == null) return false;
            
            return Teleport_Dll.TryGetTeleportUnderPosition(entity, out _);
        }
    }
}
