using UnityEngine;

namespace pure.steer
{
    public struct SteeringEvade
    {
        public ISteerEntity entity;

        public Vector3 Calc(ISteerEntity target)
        {
            Vector3 distance = target.position - entity.position;
            // Look-ahead time is distance over the target's top speed; a zero maxSpeed gives
            // no look-ahead.
            var updates_ahead = target.maxSpeed != 0 ? distance.magnitude / target.maxSpeed : 0f;

            var fleeImpl = new SteeringFlee
            {
                entity = entity
            };
            return fleeImpl.Calc(target.position + target.velocity * updates_ahead);
        }
    }
}
