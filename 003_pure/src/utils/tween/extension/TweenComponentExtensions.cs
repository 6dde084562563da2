/*
 * Each method reads the transform's current value as the start, targets the given value over one
 * second, and writes each interpolated value back to the transform through OnExecute. The returned
 * tween stays typed, so callers can go on setting duration, ease or completion on it.
 */
using pure.utils.tween.calc;

namespace pure.utils.tween.@extension
{
    using UnityEngine;
    using XLua;

    /// <summary>
    /// Tweens of a transform's position, rotation and scale from where they are now. local picks the
    /// local values over the world ones.
    /// </summary>
    [LuaCallCSharp]
    public static class TweenComponentExtensions
    {
        public static TweenLite<Vector3> TweenMoveTo(this Transform transform, Vector3 endPosition, bool local)
        {
            // The start is read when this method is called, not when the tween first runs.
            return TweenLite<Vector3>.Obtain()
                .SetStartValue(local ? transform.localPosition : transform.position)
                .SetEndValue(endPosition)
                .SetDuration(1f)
                .OnExecute(delegate(Vector3 o)
                {
                    // The transform can be destroyed while the tween runs; Unity's null check then
                    // skips the write instead of throwing.
                    if (!transform) return;
                    if (local) transform.localPosition = o;
                    else transform.position = o;
                });
        }

        /// <summary>
        /// The angles are Euler angles; with useShortestPath each one turns the short way round.
        /// </summary>
        public static TweenLite<Vector3> TweenRotateTo(this Transform transform, Vector3 endAngles, bool local,
            bool useShortestPath)
        {
            // Angles read back from Unity lie from 0 to 360, so a rotation set to -10 starts here
            // at 350.
            return TweenLite<Vector3>.Obtain()
                .SetStartValue(local ? transform.localEulerAngles : transform.eulerAngles)
                .SetEndValue(endAngles)
                .SetDuration(1f)
                .SetInterpolator(useShortestPath ? EulerInterpolator.instance : Vector3Interpolator.instance)
                .OnExecute(delegate(Vector3 o)
                {
                    if (!transform) return;
                    if (local) transform.localEulerAngles = o;
                    else transform.eulerAngles = o;
                });
        }

        /// <summary>
        /// Only local scale is tweened, since Unity's world scale, lossyScale, cannot be set.
        /// </summary>
        public static TweenLite<Vector3> TweenScaleTo(this Transform transform, Vector3 endScale)
        {
            return TweenLite<Vector3>.Obtain()
                .SetStartValue(transform.localScale)
                .SetEndValue(endScale)
                .SetDuration(1f)
                .OnExecute(delegate(Vector3 o)
                {
                    if (transform) transform.localScale = o;
                });
        }
    }
}
