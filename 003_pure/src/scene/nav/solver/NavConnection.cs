/*
 * Tells whether a straight line between two points stays on passable ground of a navigation mesh.
 * Test snaps each point to its nearest passable triangle, then walks triangle by triangle from the
 * start one. It leaves each triangle through the edge the segment crosses, until it reaches the
 * end triangle or fails. start and end can change between calls, because the reused segment takes
 * their current values on each Test.
 */
using pure.scene.nav.edit;
using UnityEngine;
namespace pure.scene.nav.solver
{
    public class NavConnection
    {
        public Vector3 start { get; set; }
        public Vector3 end { get; set; }
        public bool connect { get; private set; }
        private NavEdge _segment;
        private NavGeometry _mesh;
        private NavTriangle _startTri;
        private NavTriangle _endTri;

        public NavConnection(NavGeometry mesh, Vector3 start, Vector3 end)
        {
            this.start = start;
            this.end = end;
            this._mesh = mesh;
        }
        public bool Test()
        {
            // The segment edge is built once, and its two vertices are refilled from start and end
            // on every call.
            if (_segment == null)
            {
                _segment = new NavEdge(new NavVertex(), new NavVertex());
            }
            _segment.start.FromVector(this.start);
            _segment.end.FromVector(this.end);
            this._startTri = _mesh.FindNeareastPassableTriangleTo(start);
            this._endTri = _mesh.FindNeareastPassableTriangleTo(end);
            // When both points fall in the same triangle, they connect exactly when that triangle
            // is passable. If either point finds no triangle, there is no connection.
            connect = true;
            if (_startTri != null && _endTri != null)
            {
                if (_startTri == _endTri)
                {
                    this.connect = _startTri.passable;
                }
                else
                {
                    if (_startTri.passable && _endTri.passable)
                    {
                        var curTri = _startTri;
                        NavEdge inEdge = null;
                        // The walk fails when it meets an impassable triangle, finds no other edge
                        // crossed by the segment, or crosses an edge with no triangle beyond it.
                        // inEdge is the edge just crossed; it is skipped so the walk does not turn
                        // back.
                        while (curTri != _endTri)
                        {
                            if (!curTri.passable)
                            {
                                connect = false;
                                return false;
                            }
                            var outEdge = GetOutEdge(curTri, inEdge);
                            if (outEdge == null)
                            {
                                connect = false;
                                return false;
                            }
                            curTri = outEdge.GetOtherTriangle(curTri);
                            if (curTri == null)
                            {
                                connect = false;
                                return false;
                            }
                            inEdge = outEdge;
                        }
                        connect = true;
                    }
                    else
                    {
                        connect = false;
                    }
                }
            }
            else
            {
                connect = false;
            }
            return connect;
        }

        /// <summary>
        /// Returns the first edge of tri, in the triangle's edge order, other than inEdge, that
        /// intersects the segment. Returns null when none does.
        /// </summary>
        private NavEdge GetOutEdge(NavTriangle tri, NavEdge inEdge)
        {
            for (int i = 0; i < tri.edges.Length; ++i)
            {
                var it = tri.edges[i];
                if (it != inEdge)
                {
                    Vector2 intersection;
                    if (it.Intersection(_segment, out intersection))
                    {
                        return it;
                    }
                }
            }
            return null;
        }
    }
}
