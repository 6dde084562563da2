/*
 * Follows a segment across a navigation mesh and reports in result whether it stays on passable
 * triangles throughout, cannot be followed, or changes. enterPoint and exitPoint mark where the
 * segment joins and leaves passable ground. Test finds the triangles under both ends and snaps a
 * start that lies off the mesh or on an impassable triangle to the nearest passable edge. It then
 * crosses edges one by one until it reaches the triangle holding the end point. If nothing blocks
 * the way, exitPoint ends at the end point.
 */
using pure.physic;
using pure.scene.nav.edit;
using pure.utils.mathTools;
using UnityEngine;

namespace pure.scene.nav.solver
{
    public class NavConnectionIntersection
    {
        private Vector3 _start;
        private Vector3 _end;
        public Vector3 enterPoint { get; private set; }
        public Vector3 exitPoint { get; private set; }
        public NavIntersectionType result { get; private set; }

        /// <summary>
        /// Built from the constructor's points on the first Test. Its start vertex is moved to the
        /// enter point when the start has to be snapped.
        /// </summary>
        NavEdge _segement;
        private NavGeometry _mesh;

        public NavConnectionIntersection(NavGeometry mesh, Vector3 start, Vector3 end)
        {
            this._mesh = mesh;
            this._start = start;
            this._end = end;
            this.result = NavIntersectionType.FULL_CONNECTION;
        }

        public void Test()
        {
            if (_segement == null)
            {
                _segement = new NavEdge(this._start, this._end);
            }

            var startTri = _mesh.FindTriangleUnderPoint(_start);
            var endTri = _mesh.FindTriangleUnderPoint(_end);
            NavEdge curEdge = null;
            // Both ends off the mesh give no connection. When both ends lie in one triangle, the
            // result depends only on whether that triangle is passable.
            if (startTri == null && endTri == null)
            {
                this.result = NavIntersectionType.FULL_UNCONNECTION;
            }
            else if (startTri == endTri)
            {
                result = (startTri.passable ? NavIntersectionType.FULL_CONNECTION : NavIntersectionType.FULL_UNCONNECTION);
            }
            else
            {
                var curTri = startTri;
                // A start off the mesh or on an impassable triangle is moved onto the nearest edge
                // of the nearest passable triangle, which counts as a change. That edge becomes
                // curEdge so the walk does not leave back through it.
                if (curTri == null || !curTri.passable)
                {
                    curTri = _mesh.FindNeareastPassableTriangleTo(_start);
                    var inter = curTri.FindNearestEdgeTo(_start);
                    if (inter != null)
                    {
                        curEdge = inter.edge;
                        this.enterPoint = inter.point;
                        this._segement.start.FromVector(inter.point);
                        result = NavIntersectionType.CHANGE;
                    }
                    else
                    {
                        this.result = NavIntersectionType.FULL_UNCONNECTION;
                    }
                }
                else
                {
                    // A start that lies exactly on an edge of its triangle marks that edge as
                    // already crossed. A start strictly inside the triangle excludes no edge.
                    curEdge = GetEdgeCrossPoint(curTri, this._start);
                    this.result = NavIntersectionType.FULL_CONNECTION;
                }
                // Each step leaves through an edge the segment crosses and records the crossing as
                // exitPoint. Crossing into no triangle or an impassable one stops with CHANGE,
                // with exitPoint at that crossing. Finding no crossed edge stops with
                // FULL_UNCONNECTION.
                while (!curTri.Contains(this._end))
                {
                    Vector3 point;
                    curEdge = GetOutEdge(curTri, curEdge, out point);
                    if (curEdge != null)
                    {
                        curTri = curEdge.GetOtherTriangle(curTri);
                        this.exitPoint = point;
                        if (curTri == null || !curTri.passable)
                        {
                            this.result = NavIntersectionType.CHANGE;
                            return;
                        }
                    }
                    else
                    {
                        this.result = NavIntersectionType.FULL_UNCONNECTION;
                        return;
                    }
                }
            }
            this.exitPoint = _end;
        }

        /// <summary>
        /// interpoint is reset first so it holds a value even when no edge other than inEdge
        /// intersects the segment and null is returned.
        /// </summary>
        private NavEdge GetOutEdge(NavTriangle tri, NavEdge inEdge, out Vector3 interpoint)
        {
            interpoint = default(Vector3);
            foreach (var it in tri.edges)
            {
                if (it != inEdge)
                {

                    if (it.Intersection(_segement, out interpoint))
                    {
                        return it;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The point must lie exactly on an edge in 2D, because the distance is compared with zero;
        /// otherwise the result is null.
        /// </summary>
        private NavEdge GetEdgeCrossPoint(NavTriangle tri, Vector3 point)
        {
            foreach (var it in tri.edges)
            {
                if (VectorMath.DistanceToSegment(VectorMath.ToVec2(point), it.start.ToVec2(), (Vector2)it.end.ToVec()).Equals(0))
                {
                    return it;
                }
            }
            return null;
        }
    }
}
