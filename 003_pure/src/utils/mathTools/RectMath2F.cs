using System.Collections.Generic;
using UnityEngine;

namespace pure.utils.mathTools
{
    public static class RectMath2F
    {
        /// <summary>
        /// The smallest rect holding every point; an empty list gives an empty rect at 0.
        /// </summary>
        public static Rect CaculateBoundary(this IList<Vector2> points)
        {
            if (points == null || points.Count == 0) return Rect.zero;
            float xMin = points[0].x, xMax = xMin, yMin = points[0].y, yMax = yMin;
            for (var i = 1; i < points.Count; i++)
            {
                var p = points[i];
                if (p.x < xMin) xMin = p.x;
                if (p.x > xMax) xMax = p.x;
                if (p.y < yMin) yMin = p.y;
                if (p.y > yMax) yMax = p.y;
            }

            return Rect.MinMaxRect(xMin, yMin, xMax, yMax);
        }

        /// <summary>
        /// The boundary of the points' x and y.
        /// </summary>
        public static Rect CaculateBoundary(this IList<Vector3> points)
        {
            if (points == null || points.Count == 0) return Rect.zero;
            float xMin = points[0].x, xMax = xMin, yMin = points[0].y, yMax = yMin;
            for (var i = 1; i < points.Count; i++)
            {
                var p = points[i];
                if (p.x < xMin) xMin = p.x;
                if (p.x > xMax) xMax = p.x;
                if (p.y < yMin) yMin = p.y;
                if (p.y > yMax) yMax = p.y;
            }

            return Rect.MinMaxRect(xMin, yMin, xMax, yMax);
        }

        public static Rect Union(Rect a, Rect b)
        {
            return Rect.MinMaxRect(Mathf.Min(a.xMin, b.xMin), Mathf.Min(a.yMin, b.yMin),
                Mathf.Max(a.xMax, b.xMax), Mathf.Max(a.yMax, b.yMax));
        }
    }
}
