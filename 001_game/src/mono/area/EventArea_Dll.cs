using System.Collections.Generic;
using game.physic;
using UnityEngine;

namespace game.mono.area
{
    /// <summary>
    /// An area on the ground: a polygon of points in the object's local x/z, closed from the last
    /// point back to the first. Positions are tested on the ground plane, whatever their height.
    /// </summary>
    [DisallowMultipleComponent]
    public abstract class EventArea_Dll : MonoBehaviour
    {
        public Vector2[] points =
        {
            new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, 1), new Vector2(1, -1)
        };

        /// <summary>
        /// Tries made to draw a random position inside before the centre of the bounds is given.
        /// </summary>
        private const int k_random_tries = 32;

        private Vector2 world_point(int i)
        {
            var p = transform.TransformPoint(new Vector3(points[i].x, 0, points[i].y));
            return new Vector2(p.x, p.z);
        }

        /// <summary>
        /// The world x/z rectangle round the polygon.
        /// </summary>
        public Rect bounds
        {
            get
            {
                if (points == null || points.Length == 0) return Rect.zero;
                var p = world_point(0);
                float x0 = p.x, y0 = p.y, x1 = p.x, y1 = p.y;
                for (var i = 1; i < points.Length; i++)
                {
                    p = world_point(i);
                    x0 = Mathf.Min(x0, p.x);
                    y0 = Mathf.Min(y0, p.y);
                    x1 = Mathf.Max(x1, p.x);
                    y1 = Mathf.Max(y1, p.y);
                }

                return Rect.MinMaxRect(x0, y0, x1, y1);
            }
        }

        /// <summary>
        /// Even-odd test of the position's x/z against the polygon.
        /// </summary>
        public bool InRange(Vector3 position)
        {
            if (points == null || points.Length < 3) return false;
            var inside = false;
            var n = points.Length;
            var b = world_point(n - 1);
            for (var i = 0; i < n; i++)
            {
                var a = world_point(i);
                if ((a.y > position.z) != (b.y > position.z) &&
                    position.x < (b.x - a.x) * (position.z - a.y) / (b.y - a.y) + a.x)
                    inside = !inside;
                b = a;
            }

            return inside;
        }

        public bool InRange(IMovable target)
        {
            return target != null && InRange(target.position);
        }

        /// <summary>
        /// A position inside the area at the height of the object, drawn from random (Unity's
        /// random when null); the centre of the bounds when no draw falls inside.
        /// </summary>
        public Vector3 GetRandomPosition(System.Random random = null)
        {
            var r = bounds;
            var y = transform.position.y;
            for (var i = 0; i < k_random_tries; i++)
            {
                var u = random != null ? (float) random.NextDouble() : Random.value;
                var v = random != null ? (float) random.NextDouble() : Random.value;
                var p = new Vector3(r.xMin + u * r.width, y, r.yMin + v * r.height);
                if (InRange(p)) return p;
            }

            return new Vector3(r.center.x, y, r.center.y);
        }

        /// <summary>
        /// Fills mesh with the flat polygon in local space (y 0), cut into triangles by ear
        /// clipping, with uv the local x/z.
        /// </summary>
        public Mesh CreateMesh(Mesh mesh)
        {
            if (!mesh) mesh = new Mesh();
            mesh.Clear();
            if (points == null || points.Length < 3) return mesh;
            var n = points.Length;
            var verts = new Vector3[n];
            var uvs = new Vector2[n];
            for (var i = 0; i < n; i++)
            {
                verts[i] = new Vector3(points[i].x, 0, points[i].y);
                uvs[i] = points[i];
            }

            mesh.vertices = verts;
            mesh.uv = uvs;
            mesh.triangles = triangulate();
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            return mesh;
        }

        private static float cross(Vector2 o, Vector2 a, Vector2 b)
        {
            return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
        }

        /// <summary>
        /// Ear clipping over the points; triangles face up (clockwise seen from above).
        /// </summary>
        private int[] triangulate()
        {
            var idx = new List<int>();
            for (var i = 0; i < points.Length; i++) idx.Add(i);
            var area = 0f;
            for (var i = 0; i < points.Length; i++)
            {
                var a = points[i];
                var b = points[(i + 1) % points.Length];
                area += a.x * b.y - b.x * a.y;
            }

            // Works on a counter-clockwise list.
            if (area < 0) idx.Reverse();
            var tris = new List<int>();
            var guard = 0;
            while (idx.Count > 3 && guard++ < 10000)
            {
                var cut = false;
                for (var i = 0; i < idx.Count; i++)
                {
                    int i0 = idx[(i + idx.Count - 1) % idx.Count], i1 = idx[i], i2 = idx[(i + 1) % idx.Count];
                    Vector2 p0 = points[i0], p1 = points[i1], p2 = points[i2];
                    if (cross(p0, p1, p2) <= 0) continue;
                    var ear = true;
                    foreach (var j in idx)
                    {
                        if (j == i0 || j == i1 || j == i2) continue;
                        var q = points[j];
                        if (cross(p0, p1, q) >= 0 && cross(p1, p2, q) >= 0 && cross(p2, p0, q) >= 0)
                        {
                            ear = false;
                            break;
                        }
                    }

                    if (!ear) continue;
                    tris.Add(i0);
                    tris.Add(i2);
                    tris.Add(i1);
                    idx.RemoveAt(i);
                    cut = true;
                    break;
                }

                if (!cut) break;
            }

            if (idx.Count == 3)
            {
                tris.Add(idx[0]);
                tris.Add(idx[2]);
                tris.Add(idx[1]);
            }

            return tris.ToArray();
        }
    }
}
