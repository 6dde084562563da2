/*
 * Paths from native pathfinding are held as arrays of PathPoint and turned into Unity vectors on
 * demand. NavCppPath offers waypoint lists, the next point past a given start, the final point, an
 * in-place matrix transform and debug printing. NavCppJumPath adds a pathId and dir pair, which
 * together identify the path, and adds cloning and head replacement.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace pure.physic
{
    public class NavCppJumPath : NavCppPath
    {
        public int pathId;
        public int dir;

        /// <summary>
        /// Two jump paths count as the same when both pathId and dir match; the points themselves
        /// are not compared.
        /// </summary>
        public bool IsSame(NavCppJumPath to)
        {
            return to != null && to.pathId == this.pathId && to.dir == this.dir;
        }

        public NavCppJumPath Clone()
        {
            // The clone gets a new paths array. Its _waypoints cache starts empty, so its
            // waypoints are rebuilt from the clone's own points.
            var clone = new NavCppJumPath()
                        {
                            paths  = new PathPoint[this.paths.Length],
                            dir    = this.dir,
                            pathId = this.pathId,
                            jumpId = this.jumpId,
                            type   = this.type,
                        };
            for (var i = 0; i < clone.paths.Length; i++)
            {
                clone.paths[i] = this.paths[i];
            }

            return clone;
        }

        /// <summary>
        /// Only x, y and z of the first point are replaced; any other data on that point is kept.
        /// The method throws on an empty paths array, and it returns this so calls can be chained.
        /// </summary>
        public NavCppJumPath SetHead(Vector3 v)
        {
            var head = this.paths[0];
            head.x            = v.x;
            head.y            = v.y;
            head.z            = v.z;
            // The point is read into a local, changed, then stored back. Writing it back is what
            // makes the change land in the array.
            this.paths[0]     = head;
            return this;
        }
    }

    public class NavCppPath
    {
        public int jumpId;
        public int type;
        public short srcLayer;
        public short dstLayer;
        public PathPoint[] paths;
        /// <summary>
        /// Filled by GetWaypoints on first use and returned as that same array afterwards.
        /// </summary>
        private Vector3[] _waypoints;

        /// <summary>
        /// The array is built from paths on the first call, and every later call hands back that
        /// same instance. Later edits to paths, through SetHead or multiple, are not copied into
        /// it.
        /// </summary>
        public Vector3[] GetWaypoints()
        {
            if (this._waypoints == null)
            {
                this._waypoints = new Vector3[this.paths.Length];
                for (var i = 0; i < this.paths.Length; i++)
                {
                    this._waypoints[i] = this.paths[i].ToVec3();
                }
            }

            return this._waypoints;
        }

        /// <summary>
        /// Appends one vector per point to the caller's list without clearing it first. Reusing a
        /// list across calls therefore accumulates points.
        /// </summary>
        public void GetWaypoint(List<Vector3> to)
        {
            for (var i = 0; i < this.paths.Length; i++)
            {
                to.Add(this.paths[i].ToVec3());
            }
        }

        /// <summary>
        /// Returns the first point that differs from start, using Unity's approximate Vector3
        /// inequality. For example, with points [start, a, b] the result is a. If the array is
        /// empty, or every point equals start, next is zero and the result is false.
        /// </summary>
        public bool GetNextPoint(Vector3 start, out Vector3 next)
        {
            for (var i = 0; i < this.paths.Length; i++)
            {
                var p = this.paths[i].ToVec3();
                if (p != start)
                {
                    next = p;
                    return true;
                }
            }

            next = Vector3.zero;
            return false;
        }

        /// <summary>
        /// Returns the last point, or Vector3.zero when there are no points.
        /// </summary>
        public Vector3 Destiny()
        {
            if (paths.Length == 0) return Vector3.zero;
            return paths[paths.Length - 1].ToVec3();
        }

        /// <summary>
        /// Transforms every point in place with MultiplyPoint, which includes translation.
        /// </summary>
        public void multiple(Matrix4x4 m)
        {
            for (var i = 0; i < this.paths.Length; i++)
            {
                var p = paths[i];
                var v = m.MultiplyPoint(p.ToVec3());
                p.Set(v);
                paths[i] = p;
            }
        }

        /// <summary>
        /// One builder is shared by every instance. ToString clears it before each use.
        /// </summary>
        private static StringBuilder builder = new StringBuilder();

        public override string ToString()
        {
            builder.Length = 0;
            builder.AppendFormat("path: jumpId:{0}\n", jumpId);
            for (var i = 0; i < paths.Length; i++)
            {
                builder.AppendFormat("v{0},{1}\n", i, paths[i]);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Each path's ToString text is joined with CRLF line breaks and sent out in a single
        /// Debug.Log call.
        /// </summary>
        public static void PrintPaths(NavCppPath[] path)
        {
            var sb = new StringBuilder();
            for (var i = 0; i < path.Length; i++)
            {
                sb.AppendFormat("{0}\r\n", path[i]);
            }

            Debug.Log(sb);
        }
    }
}
