/*
 * Seeks a point and slows inside the slow radius. Past that radius the desired speed is maxSpeed,
 * and inside it the speed is scaled by distance/slow, so slow 4 at distance 1 gives a quarter of
 * maxSpeed. Returns the desired velocity minus the current one.
 */
using UnityEngine;

namespace pure.steer
{
    public struct SteeringSeek
    {
        public ISteerEntity entity;
        public float slow;

        public Vector3 Calc(Vector3 target)
        {
            var desired_velocity = target - entity.position;

            // The floor keeps distance/slow from dividing by zero.
            if (slow < 0.001f)
                slow = 0.001f;
            
            var distance = desired_velocity.magnitude;
            
            if (distance < slow)
                desired_velocity = desired_velocity.normalized * entity.maxSpeed * (distance/slow);
            else
                desired_velocity = desired_velocity.normalized * entity.maxSpeed;

            return desired_velocity - entity.velocity;
        }
    }
}
