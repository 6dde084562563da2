/*
 * Builds and combines axis-aligned rects from 2D points and clips a polygon to a rect.
 * PolygenIntersect runs clip once per rect side, and each pass takes the polygon left by the one
 * before. After the four passes, only the part on the inner side of every edge remains.
 */
using System.Collections.Generic;
using UnityEngine;

namespace pure.utils.mathTools
{
    public static partial class RectMath2F
    {
        /// <summary>
        /// The smallest rect holding every point; an empty list gives an empty rect at 0.
        /// </summary>
        public static Rect CaculateBoundary(this IList<Vector2> points)
        {
            if (points == null || points.Count == 0) return Rect.zero;
            // The first point seeds all four extremes and the loop starts at 1. One point gives a
            // zero-size rect at that point, and the points (1,2) and (4,-1) give min (1,-1) and
            // max (4,2).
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
            // Works like the Vector2 version on x and y; z is dropped.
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
        /// r grown by x in width and y in height, half on each side, keeping its center.
        /// </summary>
        public static Rect Extend(this Rect r, float x, float y)
        {
            // For example, x from 0 to 10 extended by 4 becomes -2 to 12; negative values shrink
            // the rect.
            return Rect.MinMaxRect(r.xMin - x / 2, r.yMin - y / 2, r.xMax + x / 2, r.yMax + y / 2);
        }

        /// <summary>
        /// The part of a convex or concave polygon inside rect (clipped edge by edge).
        /// </summary>
        public static Vector2[] PolygenIntersect(IList<Vector2> polygon, Rect rect)
        {
            // Works on a copy, and each clip pass returns a new list, so polygon is never changed.
            var poly = new List<Vector2>(polygon);
            poly = clip(poly, p => p.x >= rect.xMin, (a, b) => at_x(a, b, rect.xMin));
            poly = clip(poly, p => p.x <= rect.xMax, (a, b) => at_x(a, b, rect.xMax));
            poly = clip(poly, p => p.y >= rect.yMin, (a, b) => at_y(a, b, rect.yMin));
            poly = clip(poly, p => p.y <= rect.yMax, (a, b) => at_y(a, b, rect.yMax));
            return poly.ToArray();
        }

        /// <summary>
        /// Called only when a and b lie on opposite sides of x, so b.x - a.x is never zero;
        /// a=(0,0), b=(4,2) and x=1 give t=0.25 and the point (1,0.5).
        /// </summary>
        private static Vector2 at_x(Vector2 a, Vector2 b, float x) => Vector2.Lerp(a, b, (x - a.x) / (b.x - a.x));

        private static Vector2 at_y(Vector2 a, Vector2 b, float y) => Vector2.Lerp(a, b, (y - a.y) / (b.y - a.y));

        private static List<Vector2> clip(List<Vector2> poly, System.Predicate<Vector2> inside, System.Func<Vector2, Vector2, Vector2> cross)
        {
            var ret = new List<Vector2>();
            for (var i = 0; i < poly.Count; i++)
            {
                var cur = poly[i];
                // Forms the edge from prev to cur, wrapping so that the first vertex pairs with
                // the last.
                var prev = poly[(i + poly.Count - 1) % poly.Count];
                if (inside(cur))
                {
                    // The edge enters, so add the crossing and then cur; an edge from inside to
                    // inside adds only cur.
                    if (!inside(prev)) ret.Add(cross(prev, cur));
                    ret.Add(cur);
                }
                else if (inside(prev))
                {
                    // The edge leaves, so only the crossing is added; an edge wholly outside adds
                    // nothing.
                    ret.Add(cross(prev, cur));
                }
            }

            // The list is empty when the polygon lies wholly outside, and an empty list stays
            // empty through the later passes.
            return ret;
        }

        /// <summary>
        /// A Rect.zero argument, such as CaculateBoundary gives for no points, still stretches the
        /// result to take in the origin.
        /// </summary>
        public static Rect Union(Rect a, Rect b)
        {
            return Rect.MinMaxRect(Mathf.Min(a.xMin, b.xMin), Mathf.Min(a.yMin, b.yMin),
                Mathf.Max(a.xMax, b.xMax), Mathf.Max(a.yMax, b.yMax));
        }
    }
}
