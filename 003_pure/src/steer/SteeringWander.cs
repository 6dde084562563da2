/*
 * The caller keeps the wander vector between calls. Each call jitters it by up to jitter on each
 * axis and rescales it to radius, so it moves only in direction. The result is that vector added
 * to a point ahead units along the current heading.
 */
using UnityEngine;

namespace pure.steer
{
    public struct SteeringWander
    {
        public ISteerEntity entity;
        public float radius;
        public float ahead;
        public float jitter;

        public Vector3 Calc(ref Vector3 wander)
        {
            Vector3 circlePos = new Vector3();

            // randomly displacement
            circlePos = new Vector3(
                Random.Range(-1f, 1f) * jitter,
                Random.Range(-1f, 1f) * jitter,
                Random.Range(-1f, 1f) * jitter
            );
        
            wander = wander + circlePos;
            
            wander = wander.normalized * radius;

            return entity.velocity.normalized * ahead + wander;
        }
    }
}
