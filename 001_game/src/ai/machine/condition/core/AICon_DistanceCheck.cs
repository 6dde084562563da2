/*
 * Condition that measures the straight-line distance from the entity to its target of the chosen
 * TargetType and compares it with distance using compare.
 */
using System;
using game.ai.entity;
using pure.stateMachine.machine;
using pure.utils;
using pure.utils.enumeration;
using pure.utils.mathTools;

namespace game.ai.machine.condition.core
{
    [CpxCondition("ai:distanceChecker")]
    public class AICon_DistanceCheck : CpxCondition
    {
        public TargetType target;
        public ValueCompareType compare;
        public float distance;

        protected override bool CheckValidate(in TransitionContext ctx)
        {
            // A non-model entity or a missing target gives false for every compare mode.
            var entity = ctx.entity as IModelEntity;
            if (entity == null) return false;
            var findTarget = entity.targets.Get(target);
            if (findTarget == null) return false;
            var v = findTarget.position - entity.position;
            var mag = v.magnitude;
            switch (compare)
            {
                case ValueCompareType.Less:
                    return mag < distance;
                case ValueCompareType.LessEqual:
                    return mag <= distance;
                // Equal and NotEqual use exact float equality, so 5.0001 against 5 counts as not
                // equal.
                case ValueCompareType.Equal:
                    return mag.Equals(distance);
                case ValueCompareType.GreatEqual:
                    return mag >= distance;
                case ValueCompareType.Great:
                    return mag > distance;
                case ValueCompareType.NotEqual:
                    return !mag.Equals(distance);
                default:
                    // A compare value outside the six cases throws.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
