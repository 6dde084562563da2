/*
 * Interpolates Euler angles one axis at a time, taking the shorter way round the circle on each
 * axis.
 */
namespace pure.utils.tween.calc
{
    using UnityEngine;

    public class EulerInterpolator : Interpolator<Vector3>
    {
        /// <summary>
        /// Not registered in InterpolatorFactory, which maps Vector3 to Vector3Interpolator
        /// instead.
        /// </summary>
        internal static readonly Interpolator<Vector3> instance = new EulerInterpolator();

        public override Vector3 Add(Vector3 lhs, Vector3 rhs)
        {
            return lhs + rhs;
        }

        public override Vector3 Interpolate(Vector3 startValue, Vector3 endValue, float time)
        {
            var x = lerp(startValue.x, endValue.x, time);
            var y = lerp(startValue.y, endValue.y, time);
            var z = lerp(startValue.z, endValue.z, time);
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// When the gap is over 180 degrees the step goes the other way round: a=350, b=10, t=0.5
        /// gives 350+20*0.5=360 rather than 180, and results are not wrapped back into 0..360.
        /// </summary>
        private static float lerp(float a, float b, float t)
        {
            if (b - a < -180)
            {
                var r = (360 - a + b) * t;
                return a + r;
            }

            if (b - a > 180)
            {
                var r = (-(360 - b + a)) * t;
                return a + r;
            }

            {
                var r = (b - a) * t;
                return a + r;
            }
        }
    }
}
