using System.Collections.Generic;
using game.physic;
using pure.utils.polygen;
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
        /// clipping (MeshTrianglator) facing up, with uv the local x/z.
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
            var tris = new List<int>();
            new MeshTrianglator(points).Triangulate(tris);
            // counter-clockwise on x/z, each turned clockwise from above so it faces up
            for (var i = 0; i < tris.Count; i += 3) (tris[i + 1], tris[i + 2]) = (tris[i + 2], tris[i + 1]);
            mesh.triangles = tris.ToArray();
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            return mesh;
        }
    }
}
