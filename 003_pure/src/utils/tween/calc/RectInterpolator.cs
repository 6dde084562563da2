/*
 * Tweens Rects by blending and summing their position and size fields independently.
 */
namespace pure.utils.tween.calc
{
    using UnityEngine;

    public class RectInterpolator : Interpolator<Rect>
    {
        internal static readonly RectInterpolator instance = new RectInterpolator();

        public override Rect Add(Rect lhs, Rect rhs)
        {
            // Adds xMin, yMin, width and height separately, treating the second Rect as an offset
            // to both position and size.
            return new Rect(lhs.xMin + rhs.xMin, lhs.yMin + rhs.yMin, lhs.width + rhs.width,
                lhs.height + rhs.height);
        }

        public override Rect Interpolate(Rect startValue, Rect endValue, float time)
        {
            // Unclamped linear blend of each field, so width and height change independently of
            // position.
            var xMin = startValue.xMin + (endValue.xMin - startValue.xMin) * time;
            var yMin = startValue.yMin + (endValue.yMin - startValue.yMin) * time;
            var width = startValue.width + (endValue.width - startValue.width) * time;
            var height = startValue.height + (endValue.height - startValue.height) * time;
            return new Rect(xMin, yMin, width, height);
        }
    }
}
