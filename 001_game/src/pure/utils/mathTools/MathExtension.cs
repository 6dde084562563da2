using UnityEngine;

namespace pure.utils.mathTools
{
    public static class MathExtension
    {
        public static bool IsNaN(this Vector3 v)
        {
            return float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z);
        }

        public static bool IsNaN(this Matrix4x4 m)
        {
            for (var i = 0; i < 16; i++)
            {
                if (float.IsNaN(m[i])) return true;
            }
            return false;
        }

        /// <summary>
        /// The direction turned on the ground to the nearest of n evenly spread headings, its
        /// length and height kept; 8 gives the multiples of 45 degrees.
        /// </summary>
        public static Vector3 IntDegree(this Vector3 v, int n)
        {
            var flat = new Vector2(v.x, v.z);
            var len = flat.magnitude;
            if (len < 1e-6f || n <= 0)
            {
                return v;
            }
            var step = 360f / n;
            var angle = Mathf.Round(Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg / step) * step * Mathf.Deg2Rad;
            return new Vector3(Mathf.Sin(angle) * len, v.y, Mathf.Cos(angle) * len);
        }

        /// <summary>
        /// The rect grown by x on the left and right and by y at the bottom and top.
        /// </summary>
        public static Rect Extend(this Rect r, float x, float y)
        {
            return Rect.MinMaxRect(r.xMin - x, r.yMin - y, r.xMax + x, r.yMax + y);
        }

        /// <summary>
        /// For a point outside the rect: where the line from center to it leaves the rect. False,
        /// and hit left at point, when the point is inside.
        /// </summary>
        public static bool Interset(this Rect r, Vector2 center, Vector2 point, out Vector2 hit)
        {
            hit = point;
            if (r.Contains(point))
            {
                return false;
            }
            var d = point - center;
            var t = 1f;
            if (d.x > 0) t = Mathf.Min(t, (r.xMax - center.x) / d.x);
            else if (d.x < 0) t = Mathf.Min(t, (r.xMin - center.x) / d.x);
            if (d.y > 0) t = Mathf.Min(t, (r.yMax - center.y) / d.y);
            else if (d.y < 0) t = Mathf.Min(t, (r.yMin - center.y) / d.y);
            hit = center + d * Mathf.Max(0, t);
            return true;
        }
    }
}
