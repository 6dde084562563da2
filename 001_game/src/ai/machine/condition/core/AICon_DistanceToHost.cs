/*
 * Condition that compares the entity's distance to SceneCenter.followTarget with distance using
 * compare, and fails when there is no followed host.
 */
using pure.stateMachine.machine;
using pure.utils;
using pure.utils.enumeration;
using pure.utils.mathTools;
using UnityEngine;
using game.ai.entity;
using game.manager;

namespace game.ai.machine.condition.core
{
    [CpxCondition("ai:distanceToHost")]
    public class AICon_DistanceToHost : CpxCondition
    {
        public ValueCompareType compare;
        public float distance;
        
        protected override bool CheckValidate(in TransitionContext ctx)
        {
            var entity = ctx.entity as IModelEntity;
            if (entity == null) return false;

            var host = SceneCenter.followTarget;
            if (host == null) return false;

            // Squared values are compared to avoid a square root. Both sides are non-negative, so
            // the order is kept. For example, distance 3 becomes a threshold of 9.
            var sqrDistance = (host.position - entity.position).sqrMagnitude;
            var sqrThreshold = distance.Sqr();
            
            return sqrDistance.Compare(sqrThreshold, compare);
        }
    }
}
