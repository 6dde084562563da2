/*
 * Unclamped linear interpolation and componentwise addition for Vector2, shared through a single
 * static instance.
 */
namespace pure.utils.tween.calc
{
    using UnityEngine;

    public class Vector2Interpolator : Interpolator<Vector2>
    {
        internal static readonly Vector2Interpolator instance = new Vector2Interpolator();

        public override Vector2 Add(Vector2 lhs, Vector2 rhs)
        {
            return lhs + rhs;
        }

        public override Vector2 Interpolate(Vector2 startValue, Vector2 endValue, float time)
        {
            // Time past 1 overshoots: (0,0) to (2,4) at t=1.5 gives (3,6).
            return startValue + (endValue - startValue) * time;
        }
    }
}
