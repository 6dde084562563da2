/*
 * Finds the 2D bounding rect of a list of UI vertices, ignoring z.
 */
using System.Collections.Generic;
using UnityEngine;

namespace pure.utils.mathTools
{
    public static class MathExtension
    {
        /// <summary>
        /// The smallest rect holding the x and y of the vertices' positions.
        /// </summary>
        public static Rect CaculateBoundary(this IList<UIVertex> verts)
        {
            // Null or empty input gives Rect.zero rather than an inverted rect.
            if (verts == null || verts.Count == 0)
            {
                return Rect.zero;
            }
            // The extremes start at opposite limits, so the first vertex sets all four. For
            // example, (0,2) and (3,-1) give x 0, y -1, width 3 and height 3.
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
    }
}
