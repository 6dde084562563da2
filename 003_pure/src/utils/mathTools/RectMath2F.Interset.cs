using UnityEngine;

namespace pure.utils.mathTools
{
    public static partial class RectMath2F
    {
        /// <summary>
        /// For a point outside r: hit is where the segment from center (inside r) to point leaves
        /// r, and the answer is true. For a point inside r: hit is the point itself, and false.
        /// </summary>
        public static bool Interset(this Rect r, Vector2 center, Vector2 point, out Vector2 hit)
        {
            hit = point;
            if (r.Contains(point)) return false;
            var d = point - center;
            // The largest part of the way from center to point that stays inside r on each axis.
            var t = 1f;
            if (d.x > 0) t = Mathf.Min(t, (r.xMax - center.x) / d.x);
            else if (d.x < 0) t = Mathf.Min(t, (r.xMin - center.x) / d.x);
            if (d.y > 0) t = Mathf.Min(t, (r.yMax - center.y) / d.y);
            else if (d.y < 0) t = Mathf.Min(t, (r.yMin - center.y) / d.y);
            hit = center + d * Mathf.Max(t, 0);
            return true;
        }
    }
}
