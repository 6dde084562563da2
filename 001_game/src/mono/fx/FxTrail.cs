using System.Collections.Generic;
using UnityEngine;

namespace game.mono.fx
{
    /// <summary>
    /// Poses an entity left behind, each kept for a lifetime; a pose is added only once the
    /// entity has moved a step from the last one.
    /// </summary>
    internal class FxTrail
    {
        internal struct Point
        {
            public double time;
            public Vector3 position;
            public float orientation;
        }

        internal readonly List<Point> points = new List<Point>();

        internal bool Add(double now, Vector3 position, float orientation, float step)
        {
            if (points.Count > 0 && (points[points.Count - 1].position - position).sqrMagnitude < step * step)
            {
                return false;
            }
            points.Add(new Point { time = now, position = position, orientation = orientation });
            return true;
        }

        /// <summary>
        /// Drops the poses older than lifetime; true when any went.
        /// </summary>
        internal bool Expire(double now, float lifetime)
        {
            var n = 0;
            while (n < points.Count && now - points[n].time > lifetime)
            {
                n++;
            }
            if (n == 0)
            {
                return false;
            }
            points.RemoveRange(0, n);
            return true;
        }

        /// <summary>
        /// One flat quad per pose, width across and length along its facing, lifted a little
        /// off the ground.
        /// </summary>
        internal void BuildQuads(Mesh mesh, Transform space, float width, float length)
        {
            var vs = new Vector3[points.Count * 4];
            var uv = new Vector2[vs.Length];
            var ids = new int[points.Count * 6];
            for (var i = 0; i < points.Count; i++)
            {
                var p = points[i];
                var rot = Quaternion.Euler(0, p.orientation, 0);
                var r = rot * Vector3.right * (width * 0.5f);
                var f = rot * Vector3.forward * (length * 0.5f);
                var c = p.position + Vector3.up * 0.02f;
                vs[i * 4] = space.InverseTransformPoint(c - r - f);
                vs[i * 4 + 1] = space.InverseTransformPoint(c + r - f);
                vs[i * 4 + 2] = space.InverseTransformPoint(c + r + f);
                vs[i * 4 + 3] = space.InverseTransformPoint(c - r + f);
                uv[i * 4] = new Vector2(0, 0);
                uv[i * 4 + 1] = new Vector2(1, 0);
                uv[i * 4 + 2] = new Vector2(1, 1);
                uv[i * 4 + 3] = new Vector2(0, 1);
                ids[i * 6] = i * 4;
                ids[i * 6 + 1] = i * 4 + 2;
                ids[i * 6 + 2] = i * 4 + 1;
                ids[i * 6 + 3] = i * 4;
                ids[i * 6 + 4] = i * 4 + 3;
                ids[i * 6 + 5] = i * 4 + 2;
            }
            mesh.Clear();
            mesh.vertices = vs;
            mesh.uv = uv;
            mesh.triangles = ids;
            mesh.RecalculateBounds();
        }
    }
}
