/*
 * Triangulate reads the sign of area() to learn the winding, then walks a list of the remaining
 * point indices, asking is_ear whether each three neighbouring points make a triangle it may cut
 * off. is_ear uses cross both for the turn at the middle point and to test every other remaining
 * point against the candidate triangle. Each ear found is emitted and its middle point dropped,
 * until two points are left or the guard runs out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace pure.utils.polygen
{
    /// <summary>
    /// Cuts a simple polygon into triangles by ear clipping; the indices refer to the polygon's
    /// points, each triangle counter-clockwise whatever the polygon's winding.
    /// </summary>
    public class MeshTrianglator
    {
        private readonly IList<Vector2> _points;

        public MeshTrianglator(IList<Vector2> points)
        {
            _points = points;
        }

        /// <summary>
        /// Clears the list and fills it with three indices per triangle.
        /// </summary>
        public void Triangulate(List<int> indices)
        {
            indices.Clear();
            var n = _points.Count;
            if (n < 3)
            {
                return;
            }
            // A positive shoelace area means counter-clockwise points. The sign sets which turn
            // counts as convex in is_ear, and whether b and c are swapped on output.
            var ccw = area() > 0;
            var v = new List<int>(n);
            for (var i = 0; i < n; i++)
            {
                v.Add(i);
            }
            // This caps the tries since the last ear. If no ear turns up in that many (for
            // example, self-crossing input), the loop ends with fewer than n - 2 triangles.
            var guard = 2 * n;
            var k = 0;
            while (v.Count > 2 && guard-- > 0)
            {
                var count = v.Count;
                // Indices wrap modulo count. With k = 0 and four points left, a = v[3], b = v[0]
                // and c = v[1].
                int a = v[(k + count - 1) % count], b = v[k % count], c = v[(k + 1) % count];
                if (is_ear(a, b, c, v, ccw))
                {
                    if (ccw)
                    {
                        indices.Add(a); indices.Add(b); indices.Add(c);
                    }
                    else
                    {
                        indices.Add(a); indices.Add(c); indices.Add(b);
                    }
                    // k is not advanced, so the next try is centred on the point that followed b.
                    v.RemoveAt(k % count);
                    guard = 2 * v.Count;
                }
                else
                {
                    k++;
                }
            }
        }

        private float area()
        {
            var s = 0f;
            for (int i = 0, j = _points.Count - 1; i < _points.Count; j = i++)
            {
                // This is the shoelace term for the edge from point j to point i; i starts at 0
                // with j at the last point, closing the ring.
                s += _points[j].x * _points[i].y - _points[i].x * _points[j].y;
            }
            return s * 0.5f;
        }

        private static float cross(Vector2 o, Vector2 a, Vector2 b)
        {
            return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
        }

        private bool is_ear(int a, int b, int c, List<int> v, bool ccw)
        {
            Vector2 pa = _points[a], pb = _points[b], pc = _points[c];
            var turn = cross(pa, pb, pc);
            // A zero turn (three collinear points) is never an ear, in either winding.
            if (ccw ? turn <= 0 : turn >= 0)
            {
                return false;
            }
            foreach (var i in v)
            {
                if (i == a || i == b || i == c) continue;
                var p = _points[i];
                var d1 = cross(pa, pb, p);
                var d2 = cross(pb, pc, p);
                var d3 = cross(pc, pa, p);
                // The tests include zero, so a point lying on an edge of the triangle also blocks
                // the ear.
                if (ccw ? d1 >= 0 && d2 >= 0 && d3 >= 0 : d1 <= 0 && d2 <= 0 && d3 <= 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
