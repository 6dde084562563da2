/*
 * Holds one path request on a navigation mesh and answers the search's questions about it. The
 * constructor links itself to the builder, creating a funnel builder when none is given. It then
 * resolves start and destination to passable triangles, moving a point that lies off them just
 * inside the nearest passable one. GetNeighbors, CaculateCost, GetHeuristic and GetNeighborType
 * treat edge-sharing triangles and jump-linked triangles alike as neighbours. ResetDestiny lets
 * the solver aim at a closer triangle.
 */
using pure.scene.nav.edit;
using pure.physic;
using UnityEngine;

namespace pure.scene.nav.solver
{
    
    public class NavPathCriteria : INavPathCriteria
    {
        
        public Vector3 start { get; private set; }
        public Vector3 destiny { get; private set; }
        public NavTriangle startTriangle { get; private set; }
        public NavTriangle destinyTriangle { get; private set; }
        public NavGeometry mesh { get; private set; }
        public INavPathBuilder builder { get; private set; }

        private NavNeighbor _neighborTest;
        public NavPathCriteria(NavGeometry mesh, Vector3 from, Vector3 to, INavPathBuilder build = null)
        {
            this.mesh = mesh;
            this.start = from;
            this.destiny = to;
            this.builder = build ?? new NavPathBuilder_Funnel();
            // The builder gets its criteria before the snapping below, which reads builder.radius.
            // A new funnel builder still has radius 0 at this point, so a snapped point lands on
            // the edge itself.
            this.builder.criteria = this;
            _neighborTest = new NavNeighbor();
            CaculateStart();
            CaculateDesinty();
        }
        
        /// <summary>
        /// A point over a passable triangle is kept as it is. Otherwise the nearest passable
        /// triangle is taken, and the point becomes that triangle's closest edge point, moved
        /// radius units toward its center.
        /// </summary>
        private void CaculateStart()
        {
            var triangle = mesh.FindTriangleUnderPoint(start);
            if (triangle != null && triangle.passable)
            {
                startTriangle = triangle;
                return;
            }

            startTriangle = mesh.FindNeareastPassableTriangleTo(triangle, start);
            var intersection = startTriangle.FindNearestEdgeTo(start);
            if (intersection != null)
            {
                var vertex = intersection.point;
                var e = startTriangle.center - intersection.point;
                var sta = vertex + e.normalized * builder.radius;
                start = sta;
            }
        }
        private void CaculateDesinty()
        {
            var triangle = mesh.FindTriangleUnderPoint(destiny);
            if (triangle != null && triangle.passable)
            {
                destinyTriangle = triangle;
                return;
            }

            destinyTriangle = mesh.FindNeareastPassableTriangleTo(triangle, destiny);
            var intersection = destinyTriangle.FindNearestEdgeTo(destiny);
            if (intersection != null)
            {
                var vertex = intersection.point;
                var e = destinyTriangle.center - intersection.point;
                var des = vertex + e.normalized * builder.radius;
                destiny = des;
            }
        }
        
        
        /// <summary>
        /// Fills and returns the passed result. A shared edge resets it. A jump path between the
        /// two triangles sets Jump with start and landing points in the direction of travel: Order
        /// when leaving the path's start triangle, Reverse when leaving its end triangle. Returns
        /// null when neither applies.
        /// </summary>
        public NavNeighbor GetNeighborType(NavNode from, NavNode to, NavNeighbor result)
        {
            var edge = from.triangle.GetEdgeToTriangle(to.triangle);
            if (edge != null)
            {
                result.Reset();
                return result;
            }

            if (mesh.jumpManager != null)
            {
                for (var i = 0; i < mesh.jumpManager.numPathes; i++)
                {
                    var path = mesh.jumpManager.GetPathAt(i);
                    
                    if (path.startTriangle == from.triangle && path.endTriangle == to.triangle)
                    {
                        result.type = NeighborType.Jump;
                        result.jumpId = path.pathId;
                        result.jumpStar = path.head.ToVec();
                        result.jumpEnd = path.tail.ToVec();
                        result.dir = NavJumpDir.Order;
                        return result;
                    }
                    else if (path.endTriangle == from.triangle && path.startTriangle == to.triangle)
                    {
                        result.type = NeighborType.Jump;
                        result.jumpId = path.pathId;
                        result.jumpStar = path.tail.ToVec();
                        result.jumpEnd = path.head.ToVec();
                        result.dir = NavJumpDir.Reverse;
                        return result;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Measures the flat distance from where the path enters from to where it leaves toward to.
        /// Entry is the start point in the start triangle, the center of the edge crossed from the
        /// parent, or a jump landing point. Exit is the center of the edge to to, or the jump
        /// landing point. Entry (0, 0, 0) and exit (3, 5, 4) cost 5, because y is dropped.
        /// </summary>
        public float CaculateCost(NavNode from, NavNode to)
        {
            var start = from.triangle == startTriangle ? this.start : (from.neighborType == NeighborType.Neighbor ? from.parent.triangle.GetEdgeToTriangle(from.triangle).GetCenter() : from.jumpEnd);
            _neighborTest = GetNeighborType(from, to, _neighborTest);
            var end = _neighborTest.type == NeighborType.Neighbor ? from.triangle.GetEdgeToTriangle(to.triangle).GetCenter() : _neighborTest.jumpEnd;

            end -= start;
            end.y = 0;
            return end.magnitude;
        }

        /// <summary>
        /// Uses the distance in FindNearestEdgeTo's result for destiny, or 0 when that call returns
        /// null.
        /// </summary>
        public float GetHeuristic(NavNode node)
        {
            var edge = node.triangle.FindNearestEdgeTo(destiny);
            return edge?.distance ?? 0;
        }

        /// <summary>
        /// Clears and reuses a given list. Passable edge neighbours come first, then passable
        /// triangles at the far end of any jump path touching this one, skipping any already
        /// listed.
        /// </summary>
        public System.Collections.Generic.List<NavTriangle> GetNeighbors(NavNode node, System.Collections.Generic.List<NavTriangle> to = null)
        {
            if (to == null)
            {
                to = new System.Collections.Generic.List<NavTriangle>();
            }
            else
            {
                to.Clear();
            }
            var neighbors = node.triangle.neighbors;
            var count = neighbors.Length;
            for (var i = 0; i < count; i++)
            {
                if (neighbors[i] != null && neighbors[i].passable)
                {
                    to.Add(neighbors[i]);
                }
            }

            if (mesh.jumpManager != null)
            {
                count = mesh.jumpManager.numPathes;
                for (var i = 0; i < count; i++)
                {
                    var path = mesh.jumpManager.GetPathAt(i);
                    NavTriangle test = null;
                    if (path.startTriangle == node.triangle)
                    {
                        test = path.endTriangle;
                    }
                    else if (path.endTriangle == node.triangle)
                    {
                        test = path.startTriangle;

                    }

                    if (test != null && test.passable && !to.Contains(test))
                    {
                        to.Add(test);
                    }
                }
            }

            return to;
        }

        public void ResetDestiny(NavTriangle tri, Vector3 position)
        {
            destinyTriangle = tri;
            destiny = position;
        }
    }
}
