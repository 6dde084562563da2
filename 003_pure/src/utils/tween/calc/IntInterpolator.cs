/*
 * Interpolates integers linearly in float and rounds the result to the nearest int.
 */
namespace pure.utils.tween.calc
{
    using UnityEngine;

    public class IntInterpolator : Interpolator<int>
    {
        internal static readonly IntInterpolator instance = new IntInterpolator();

        public override int Add(int lhs, int rhs)
        {
            return lhs + rhs;
        }

        public override int Interpolate(int startValue, int endValue, float time)
        {
            // Mathf.RoundToInt sends halves to the even neighbour: 0 to 5 at t=0.5 gives 2.5,
            // which rounds to 2.
            return Mathf.RoundToInt(startValue + (endValue - startValue) * time);
        }
    }
}
