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
            // infinity.
            var updates_ahead = distance.magnitude / target.maxSpeed;

            var fleeImpl = new SteeringFlee
            {
                entity = entity
            };
            return fleeImpl.Calc(target.position + target.velocity * updates_ahead);
        }
    }
}
