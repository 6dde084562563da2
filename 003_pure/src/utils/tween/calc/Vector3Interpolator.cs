/*
 * Default Vector3 interpolator registered in InterpolatorFactory: a straight linear blend and a
 * componentwise sum.
 */
namespace pure.utils.tween.calc
{
    using UnityEngine;

    public class Vector3Interpolator : Interpolator<Vector3>
    {
        internal static readonly Vector3Interpolator instance = new Vector3Interpolator();

        public override Vector3 Add(Vector3 lhs, Vector3 rhs)
        {
            return lhs + rhs;
        }

        public override Vector3 Interpolate(Vector3 startValue, Vector3 endValue, float time)
        {
            // Angles are not wrapped here, so a component going from 350 to 10 passes through 180.
            return startValue + (endValue - startValue) * time;
        }
    }
}
