/*
 * Returns the change to the entity's velocity that turns it into full speed straight away from the
 * target point.
 */
using UnityEngine;

namespace pure.steer
{
    public struct SteeringFlee
    {
        public ISteerEntity entity;

        public Vector3 Calc(Vector3 target)
        {
            return (entity.position - target).normalized * entity.maxSpeed - entity.velocity;
        }
    }
}
