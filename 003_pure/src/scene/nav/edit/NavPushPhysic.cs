/*
 * Moves a circle of the given radius across a navigation mesh in the XZ plane, starting from a
 * ray's position and direction and using up a travel length step by step. PrepareCalcData seeds a
 * CalcData struct, and CalcTurnpoint is then called repeatedly on that same struct by ref. Each
 * call does one of three things: it crosses one edge into a passable neighbor, it slides along a
 * blocking edge, or it finishes inside the current triangle and sets the remaining distance to
 * zero. Raycast returns the final state with a bounce count, while GetFullCaculate logs every
 * step, and UpdateTriByPosition keeps the current triangle in step with the moved position.
 */
using System.Collections.Generic;
using pure.utils.mathTools;
using UnityEngine;

namespace pure.scene.nav.edit
{
    public class NavPushPhysic
    {
        private NavGeometry _navigator;

        public NavPushPhysic(NavGeometry navigator)
        {
            _navigator = navigator;
        }

        /// <summary>
        /// Runs the same stepping loop as Raycast but with debug output on, appending one log line
        /// per CalcTurnpoint call and writing the whole trace at the end; nothing is returned.
        /// </summary>
        public void GetFullCaculate(NavRay ray, float length)
        {
            var data = PrepareCalcData(ray, length);
            if (data.inTri == null)
            {
                utils.debug.GlobalLogger.Warn("no triangle found under position: " + ray.pos.ToString());
                return;
            }

            string log = "start" + ray.pos.ToString() + ":" + ray.dir.ToString() + ":" + length.ToString() + ":" +
                         ray.tri?.ToString() + "\n";
            List<PushInfo> ret = new List<PushInfo>();
            while (data.distance > 0)
            {
                CalcTurnpoint(ref data, true);
                var info = new PushInfo()
                {
                    dir = data.dir,
                    hit = data.hit,
                    hitNormal = data.hitNrm,
                    hitPoint = data.hitPoint,
                    tri = data.inTri,
                    edge = data.inEdge,
                    pos = data.pos
                };
                ret.Add(info);
                log += data.count.ToString() + ":  ";
                log += data.inTri?.ToString() + ":  ";
                log += data.hitPoint.ToString() + ":  ";
                log += data.pos.ToString() + ":  ";
                log += data.dir.ToString() + ":(" + data.dir.normalized.ToString() + ")  :";
                log += data.interMode.ToString() + ":";

                log += data.inEdge?.ToString() + "\n";
                // The post-increment check caps the walk: the break fires when count was 101
                // before the increment, so at most 102 steps run even if the distance never
                // reaches zero.
                if (data.count++ > 100)
                {
                    break;
                }
            }

            utils.debug.GlobalLogger.Log(log);
        }


        /// <summary>
        /// Result of the last CalcTurnpoint step: None means the walk ended inside a triangle,
        /// Through means it crossed into a passable neighbor, and Bounce means it hit a blocking
        /// edge and turned to slide along it.
        /// </summary>
        public enum InterMode
        {
            None,
            Through,
            Bounce
        }

        /// <summary>
        /// Mutable walk state passed by ref between steps. distance is the length still to travel
        /// and dir is kept normalized. hit stays true once any bounce has happened, because later
        /// steps never reset it.
        /// </summary>
        private struct CalcData
        {
            public bool hit;
            public Vector2 dir;
            public float distance;
            public NavEdge inEdge;
            public NavTriangle inTri;
            public Vector2 hitNrm;
            public Vector2 hitPoint;
            public Vector2 pos;
            public float radius;
            public int count;
            public InterMode interMode;
        }

        /// <summary>
        /// Snapshot of a walk handed to callers; bounceCount is filled only by Raycast.
        /// </summary>
        public struct PushInfo
        {
            public bool hit;
            public NavEdge edge;
            public Vector2 pos;
            public NavTriangle tri;
            public Vector2 hitNormal;
            public Vector2 hitPoint;
            public Vector2 dir;
            public int bounceCount;
        }

        /// <summary>
        /// 射线检测
        /// </summary>
        /// <param name="length">射线长度</param>
        /// <param name="hit">射线检测结果</param>
        public bool Raycast(NavRay ray, float length, out PushInfo hit)
        {
            hit = default;
            // A non-positive length returns false with a default result, and so does a start point
            // with no triangle under it. Otherwise the method returns true even when nothing was
            // hit, so callers must read hit.hit to learn whether an edge blocked the move.
            if (length <= 0)
            {
                return false;
            }

            var data = PrepareCalcData(ray, length);
            if (data.inTri == null)
            {
                utils.debug.GlobalLogger.Warn("no triangle found under position: " + ray.pos.ToString());
                return false;
            }

            int bounceCount = 0;
            while (data.distance > 0)
            {
                CalcTurnpoint(ref data);
                // Each Bounce step counts once, so sliding from one wall onto another adds two.
                if (data.interMode == InterMode.Bounce)
                {
                    bounceCount++;
                }

                if (data.count++ > 100)
                {
                    break;
                }
            }


            hit.hit = data.hit;
            hit.pos = data.pos;
            hit.tri = data.inTri;
            hit.edge = data.inEdge;
            hit.hitNormal = data.hitNrm;
            hit.hitPoint = data.hitPoint;
            hit.dir = data.dir;
            hit.bounceCount = bounceCount;
            return true;
        }

        /// <summary>
        /// The direction is normalized here so that distance is measured in world units; a triangle
        /// carried by the ray is used in preference to a spatial lookup.
        /// </summary>
        private CalcData PrepareCalcData(NavRay ray, float length)
        {
            var data = new CalcData
            {
                dir = ray.dir.normalized,
                distance = length,
                pos = ray.pos,
                radius = ray.radius,
            };
            data.inTri = ray.tri ?? _navigator.FindTriangleUnderPoint(data.pos);
            return data;
        }

        /// <summary>
        /// One step of the walk. The segment from pos to pos + dir * distance is tested against the
        /// current triangle's edges in index order, and the first intersecting edge is taken, which
        /// is not necessarily the nearest one.
        /// </summary>
        private void CalcTurnpoint(ref CalcData data, bool debug = false)
        {
            var tri = data.inTri ?? _navigator.FindTriangleUnderPoint(data.pos);
            Vector2 pt = Vector2.zero;
            NavEdge edge = null;
            Vector2 post = data.pos + data.dir * data.distance;
            for (int i = 0; i < 3; i++)
            {
                if (tri.edges[i].Intersection(data.pos, post, out pt))
                {
                    edge = tri.edges[i];
                    break;
                }
            }

            if (edge != null)
            {
                var other = edge.GetOtherTriangle(tri);
                // Edge normal in XZ, flipped according to which side of the edge tri is on. The
                // code below treats it as facing tri: adding it moves back into tri, and
                // subtracting it crosses to the other side.
                var nrm = edge.leftTri == tri
                    ? new Vector2(edge.start.z - edge.end.z, edge.end.x - edge.start.x)
                    : new Vector2(edge.end.z - edge.start.z, edge.start.x - edge.end.x);
                nrm = nrm.normalized;
                var vect = new Vector2(edge.start.x, edge.start.z);
                var vecb = new Vector2(edge.end.x, edge.end.z);

                if (other != null && other.passable)
                {
                    // Nudges 0.001 past the crossing point so the new position lands inside the
                    // neighbor, and the same 0.001 is charged against the remaining distance. If
                    // no passable triangle around the edge holds that point, the walk stops where
                    // it is.
                    var dest = pt - nrm * 0.001f;
                    if (!UpdateTriByPosition(edge, ref other, ref dest))
                    {
                        data.distance = 0;
                        return;
                    }

                    data.distance -= (data.pos - pt).magnitude + 0.001f;
                    data.pos = dest;
                    data.inEdge = edge;
                    data.inTri = other;
                    data.interMode = InterMode.Through;
                    return;
                }

                // Blocked edge: the side of the normal the step started from, combined with which
                // side tri is on, picks one of the two edge directions as the new slide direction.
                Vector2 normalray = data.pos - pt;
                var sign = VectorMath.Sign(normalray.normalized, nrm);
                var dir = tri == edge.leftTri
                    ? (sign < 0) ? (vecb - vect) : (vect - vecb)
                    : (sign < 0) ? (vect - vecb) : (vecb - vect);

                // Travel toward the wall stops one radius short of the contact point. For example,
                // 5 units to the edge with radius 0.5 consumes 4.5, and the amount is clamped at 0
                // when the start is already closer than the radius.
                float len = (data.pos - pt).magnitude - data.radius;
                if (len < 0)
                {
                    len = 0;
                }

                data.distance -= len;
                data.pos = pt + nrm * data.radius;
                UpdateTriByPosition(edge, ref tri, ref data.pos);
                // The remaining distance is scaled by the cosine between the old and new
                // directions: with 2 units left and a 60 degree turn, 1 unit remains to slide,
                // while a nearly head-on hit leaves almost nothing. When Sign returns 0, the rest
                // of the distance is dropped entirely.
                float ds = Vector2.Dot(dir.normalized, data.dir.normalized);
                data.distance *= ds;
                if (sign == 0)
                {
                    data.distance = 0;
                }

                data.dir = dir.normalized;
                data.inEdge = edge;
                data.inTri = tri;
                data.hitNrm = nrm;
                data.hitPoint = pt;
                data.hit = true;
                data.interMode = InterMode.Bounce;
                return;
            }

            // No edge was crossed, so the end point stays in this triangle, but the circle may
            // still overlap a nearby border edge.
            var point = data.pos + data.dir * data.distance;
            if (debug)
            {
                Debug.Log(data.interMode.ToString() + ":" + data.distance + ":" + data.pos + ":" +
                          data.dir.magnitude.ToString() +
                          ":" + data.count.ToString());
            }

            var p = new Vector3(point.x, 0, point.y);
            Vector2 hitp = default;
            for (int i = 0; i < 3; i++)
            {
                edge = tri.edges[i];
                var intern = edge.CaculateDistance(p);
                // Only the first edge within radius of the end point whose far side is missing or
                // impassable is used: it pushes the point out to radius from that edge's closest
                // point, and passable edges within radius are ignored. If no passable triangle
                // holds the pushed point, the loop exits and the plain move below is used.
                if (intern.distance < data.radius)
                {
                    hitp = new Vector2(intern.point.x, intern.point.z);
                    var other = edge.GetOtherTriangle(tri);
                    if (other == null || !other.passable)
                    {
                        var nrm = edge.leftTri == tri
                            ? new Vector2(edge.start.z - edge.end.z, edge.end.x - edge.start.x)
                            : new Vector2(edge.end.z - edge.start.z, edge.start.x - edge.end.x);

                        nrm = nrm.normalized;
                        var dst = hitp + nrm * data.radius;
                        if (!UpdateTriByPosition(edge, ref tri, ref dst))
                        {
                            break;
                        }

                        data.pos = dst;
                        data.distance = 0;
                        data.inTri = tri;
                        data.interMode = InterMode.None;
                        return;
                    }
                }
            }

            // The plain move to the end point consumes all remaining distance.
            data.pos += data.dir * data.distance;
            data.distance = 0;
            data.inTri = tri;
            data.interMode = InterMode.None;
            return;
        }

        /// <summary>
        /// Keeps tri if it already holds pos. Otherwise it searches the passable triangles on every
        /// edge meeting e.start, then e.end, and replaces tri with the first one that contains pos.
        /// Returns false when none does, leaving tri unchanged.
        /// </summary>
        private static bool UpdateTriByPosition(NavEdge e, ref NavTriangle tri, ref Vector2 pos)
        {
            var v = new Vector3(pos.x, 0, pos.y);
            if (tri.Contains(v))
            {
                return true;
            }

            for (int i = 0, len = e.start.numEdges; i < len; i++)
            {
                var ee = e.start.GetEdgeAt(i);
                if (ee.leftTri != null && ee.leftTri.passable && ee.leftTri.Contains(v))
                {
                    tri = ee.leftTri;
                    return true;
                }

                if (ee.rightTri != null && ee.rightTri.passable && ee.rightTri.Contains(v))
                {
                    tri = ee.rightTri;
                    return true;
                }
            }

            for (int i = 0, len = e.end.numEdges; i < len; i++)
            {
                var ee = e.end.GetEdgeAt(i);
                if (ee.leftTri != null && ee.leftTri.passable && ee.leftTri.Contains(v))
                {
                    tri = ee.leftTri;
                    return true;
                }

                if (ee.rightTri != null && ee.rightTri.passable && ee.rightTri.Contains(v))
                {
                    tri = ee.rightTri;
                    return true;
                }
            }

            return false;
        }

        private static Vector3 GetV3(Vector2 v2)
        {
            return new Vector3(v2.x, 0, v2.y);
        }
    }
}
