/*
 * Seeks toward where the target will be, projected ahead by distance divided by its max speed. For
 * example, 10 units apart at max speed 5 projects 2 steps of its velocity.
 */
using UnityEngine;

namespace pure.steer
{
    public struct SteeringPursuit
    {
        public ISteerEntity entity;

        public Vector3 Calc(ISteerEntity target)
        {
            Vector3 distance = target.position - entity.position;
            var updates_ahead = target.maxSpeed != 0 ? distance.magnitude / target.maxSpeed : 0f;

            var seekImpl = new SteeringSeek
            {
                entity = entity
            };
            return seekImpl.Calc(target.position + target.velocity * updates_ahead);
        }
    }
}
