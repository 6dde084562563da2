/*
 * Builds tweens over a RectTransform's anchored position and exposes them to Lua through XLua's
 * LuaCallCSharp attribute. Each tween starts from the current position with a one-second duration.
 * The move, path and shake helpers differ only in which values they preset and how their callback
 * writes back.
 */
using pure.utils.tween.calc;

namespace pure.utils.tween.@extension
{
    using UnityEngine;
    using XLua;

    [LuaCallCSharp]
    public static class TweenRectTransformExtentions
    {
        public static TweenShake ShakePosition(this RectTransform transform)
        {
            // The anchored position is widened to a Vector3 with z 0 for the shake, and the
            // callback narrows it back to a Vector2, dropping z.
            return TweenShake.Obtain()
                .SetStartValue(transform.anchoredPosition)
                .SetMagnitude(0.1f)
                .SetDuration(1f)
                .SetSpeed(10f)
                .OnExcute(delegate(Vector3 o) { transform.anchoredPosition = (Vector2)o; });
        }

        public static TweenLite<Vector2> TweenMoveFrom(this RectTransform transform, Vector2 startPosition)
        {
            // The end value stays at the current position, so the tween runs from startPosition
            // back to where the rect is now.
            return transform.TweenPosition().SetStartValue(startPosition);
        }

        public static TweenLite<Vector2> TweenMoveTo(this RectTransform transform, Vector2 endPosition)
        {
            return transform.TweenPosition().SetEndValue(endPosition);
        }

        public static TweenLite<Vector2> TweenPosition(this RectTransform transform)
        {
            var anchoredPosition = transform.anchoredPosition;
            return TweenLite<Vector2>.Obtain()
                .SetStartValue(anchoredPosition)
                .SetEndValue(anchoredPosition)
                .SetDuration(1f)
                .OnExecute(delegate(Vector2 o) { transform.anchoredPosition = o; });
        }

        /// <summary>
        /// Defaults to straight segments and no rotation.
        /// </summary>
        public static TweenLite<Vector3> TweenPath(this RectTransform transform, Vector3[] path)
        {
            return transform.TweenPath(path, EasePathType.LINE);
        }

        public static TweenLite<Vector3> TweenPath(this RectTransform transform, Vector3[] path, EasePathType pathType)
        {
            return transform.TweenPath(path, pathType, false);
        }

        public static TweenLite<Vector3> TweenPath(this RectTransform transform, Vector3[] path, EasePathType pathType,
            bool updateRotation)
        {
            // Each tween gets its own PathInterpolator because it holds per-path weights and a
            // segment index; an empty path throws.
            return TweenLite<Vector3>.Obtain()
                .SetInterpolator(new PathInterpolator { waypoints = path, pathType = pathType })
                .SetStartValue(path[0])
                .SetEndValue(path[path.Length - 1])
                .SetDuration(1f)
                .OnExecute(delegate(Vector3 o)
                {
                    // The previous position is read before writing, so the facing direction is the
                    // step just taken; its z is 0 because it comes from a Vector2.
                    Vector3 lastValue = transform.anchoredPosition;
                    transform.anchoredPosition = (Vector2)o;
                    if (updateRotation)
                    {
                        var rotation = transform.rotation;
                        rotation.SetLookRotation(o - lastValue);
                        transform.rotation = rotation;
                    }
                });
        }
    }
}
