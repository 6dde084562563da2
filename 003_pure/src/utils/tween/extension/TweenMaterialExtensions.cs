/*
 * Creates material tweens whose callback writes the colour or alpha back to the material on each
 * step.
 */
using pure.utils.tween;

namespace pure.utils.tween.@extension
{
    using UnityEngine;

    public static class TweenMaterialExtensions
    {
        public static TweenLite<Color> TweenColor(this Material mat)
        {
            // Start and end are both the current colour and the duration is one second, so the
            // caller must set an end value for any visible change.
            return TweenLite<Color>.Obtain()
                .SetStartValue(mat.color)
                .SetEndValue(mat.color)
                .SetDuration(1f)
                .OnExecute(delegate(Color a) { mat.color = a; });
        }

        public static TweenLite<float> TweenAlpha(this Material mat)
        {
            TweenAssignmentCallback<float> value = delegate(float o)
            {
                // Reads the current colour on each step and replaces only alpha, keeping any RGB
                // change made in the meantime.
                Color color = mat.color;
                color.a = o;
                mat.color = color;
            };
            return TweenLite<float>.Obtain()
                .SetStartValue(mat.color.a)
                .SetEndValue(mat.color.a)
                .SetDuration(1f)
                .OnExecute(value);
        }
    }
}
