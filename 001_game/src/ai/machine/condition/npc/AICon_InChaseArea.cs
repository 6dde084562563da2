/*
 * Condition that checks whether the entity's current target lies in the NPC's chase range,
 * measured from its birth point, compared with compare.
 */
using System;
using game;
using game.ai.entity;
using game.mono.range;
using pure.stateMachine.machine;
using pure.utils;
using pure.utils.debug;
using pure.utils.enumeration;
using UnityEngine;

namespace game.ai.machine.condition.npc
{
    [CpxCondition("ai:chaseArea")]
    public class AICon_InChaseArea : CpxCondition
    {
        public Boolean compare;

        protected override Boolean CheckValidate(in TransitionContext ctx)
        {
            return in_range(ctx.entity as IModelEntity) == compare;
        }

        /// <summary>
        /// Any missing piece gives false, whether it is a null model, data that is not Aux_Npc, no
        /// Chase range, or no current target. So compare = false passes in each of those cases.
        /// </summary>
        private static Boolean in_range(IModelEntity model)
        {
            if (model == null) return false;
            if (!(model.data is Aux_Npc info)) return false;
            if (!info.TryGetRange(NpcRangeUsage.Chase, out var range)) return false;
            var findTarget = model.targets.Get(TargetType.Current);
            if (findTarget == null) return false;
            return range.InRange(findTarget.position, info.birthPoint);
        }
    }
}
