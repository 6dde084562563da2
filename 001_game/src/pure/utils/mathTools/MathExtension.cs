using System.Collections.Generic;
using UnityEngine;

namespace pure.utils.mathTools
{
    public static class MathExtension
    {
        /// <summary>
        /// False (hit = point) when r holds point; else hit is where the segment from center to
        /// point leaves r.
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
            hit = center + d * Mathf.Max(t, 0);
            return true;
        }

        /// <summary>
        /// The smallest rect holding the x and y of the vertices' positions.
        /// </summary>
        public static Rect CaculateBoundary(this IList<UIVertex> verts)
        {
            if (verts == null || verts.Count == 0)
            {
                return Rect.zero;
            }
            float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
            for (var i = 0; i < verts.Count; i++)
            {
                var p = verts[i].position;
                if (p.x < xMin) xMin = p.x;
                if (p.y < yMin) yMin = p.y;
                if (p.x > xMax) xMax = p.x;
                if (p.y > yMax) yMax = p.y;
            }
            return Rect.MinMaxRect(xMin, yMin, xMax, yMax);
        }

        /// <summary>
        /// The ground heading of v snapped to the nearest of n even directions; its ground length
        /// and its height are kept.
        /// </summary>
        public static Vector3 IntDegree(this Vector3 v, int n)
        {
            var len = new Vector2(v.x, v.z).magnitude;
            if (len == 0 || n <= 0)
            {
                return v;
            }
            var step = 360f / n;
            var a = Mathf.Round(Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg / step) * step * Mathf.Deg2Rad;
            return new Vector3(Mathf.Sin(a) * len, v.y, Mathf.Cos(a) * len);
        }
    }
}
