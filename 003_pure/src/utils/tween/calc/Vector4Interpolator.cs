/*
 * Unclamped linear interpolation and componentwise addition for Vector4, shared through one static
 * instance.
 */
namespace pure.utils.tween.calc
{
    using UnityEngine;

    public class Vector4Interpolator : Interpolator<Vector4>
    {
        internal static readonly Vector4Interpolator instance = new Vector4Interpolator();

        public override Vector4 Add(Vector4 lhs, Vector4 rhs)
        {
            return lhs + rhs;
        }

        public override Vector4 Interpolate(Vector4 startValue, Vector4 endValue, float time)
        {
            // Each of the four components blends on its own; at time 0 the result is exactly
            // startValue.
            return startValue + (endValue - startValue) * time;
        }
    }
}
