/*
 * Triangle of the navigation mesh built from three shared vertices. Its edges, neighbors, bounding
 * rect, plane and passable flag are derived by Validate from the vertices' edge lists. Containment
 * and neighbor queries work in the XZ plane, while the plane and ray casts give heights in 3D.
 * Validate must run before Contains, the edges array or the neighbor queries are used, because the
 * rect and the edge slots stay empty until then.
 */
using System.Collections.Generic;
using pure.utils.mathTools;
using UnityEngine;

namespace pure.scene.nav.edit
{
    public class NavTriangle
    {
        public int id;
        public NavVertex vertexA;
        public NavVertex vertexB;
        public NavVertex vertexC;
        /// <summary>
        /// terrainMode 1 marks the triangle impassable; Validate derives passable from it,
        /// replacing any value set earlier.
        /// </summary>
        public byte terrainMode;
        public byte layerIndex;
        public bool passable;
        /// <summary>
        /// Quadtree node that currently stores this triangle, maintained by NavQTreeNode.Insert and
        /// Remove.
        /// </summary>
        public NavQTreeNode qNode;
        public Vector3 center;
        public Rect rect;

        public NavTriangle[] neighbors => _neighbors;

        /// <summary>
        /// Slot i holds the triangle across edge i; filled by Validate.
        /// </summary>
        private NavTriangle[] _neighbors = new NavTriangle[3];
        public NavEdge[] edges => _edges;

        /// <summary>
        /// Edge 0 joins A and B, edge 1 joins B and C, and edge 2 joins C and A.
        /// </summary>
        private NavEdge[] _edges = new NavEdge[3];
        public Plane plane { get; private set; }
        public Vector3 normal { get; private set; }

        public bool solo => vertexA.numEdges == 1 && vertexB.numEdges == 1 && vertexC.numEdges == 1;

        /// <summary>
        /// True when no edge has a triangle on its other side; validates first.
        /// </summary>
        public bool independs
        {
            get
            {
                Validate();
                for (int i = 0; i < 3; i++)
                {
                    if (_edges[i].GetOtherTriangle(this) != null)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Set to false after the first Validate, and nothing in this class sets it back, so later
        /// vertex edits are not picked up.
        /// </summary>
        private bool _dataInvalid = true;


        public NavTriangle()
        {
        }

        public NavTriangle(NavVertex va, NavVertex vb, NavVertex vc)
        {
            vertexA = va;
            vertexB = vb;
            vertexC = vc;
        }


        /// <summary>
        /// Matches the same three vertices in the same cyclic order; a triangle with reversed
        /// winding is not equal.
        /// </summary>
        public bool Equals(NavTriangle to)
        {
            if (vertexA == to.vertexA && vertexB == to.vertexB && vertexC == to.vertexC)
            {
                return true;
            }

            if (vertexB == to.vertexA && vertexC == to.vertexB && vertexA == to.vertexC)
            {
                return true;
            }

            return vertexC == to.vertexA && vertexA == to.vertexB && vertexB == to.vertexC;
        }

        /// <summary>
        /// The rect check gives a cheap reject. A point is excluded only when some edge test
        /// returns -1, so points lying on an edge count as inside.
        /// </summary>
        public bool Contains(Vector3 v)
        {
            var vy = new Vector2(v.x, v.z);
            if (!rect.Contains(vy))
            {
                return false;
            }

            if (GetSign(vy, vertexA, vertexB) == -1)
            {
                return false;
            }

            if (GetSign(vy, vertexB, vertexC) == -1)
            {
                return false;
            }

            if (GetSign(vy, vertexC, vertexA) == -1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Edge i runs from vertex i to the next one, so left picks the edge's first vertex and
        /// otherwise its second. Returns null when tri is not a neighbor.
        /// </summary>
        public NavVertex GetVertextTo(NavTriangle tri, bool left)
        {
            for (int i = 0; i < 3; i++)
            {
                var ce = edges[i];
                if (ce != null && ce.GetOtherTriangle(this) == tri)
                {
                    switch (i)
                    {
                        case 0:
                            return left ? vertexA : vertexB;
                        case 1:
                            return left ? vertexB : vertexC;
                        case 2:
                            return left ? vertexC : vertexA;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Any pair other than A with B or B with C, in either order, returns vertexB; this
        /// includes pairs that are not in this triangle.
        /// </summary>
        public NavVertex GetThirdVertex(NavVertex a, NavVertex b)
        {
            if (a == vertexA && b == vertexB || (a == vertexB && b == vertexA))
            {
                return vertexC;
            }

            if (a == vertexB && b == vertexC || (a == vertexC && b == vertexB))
            {
                return vertexA;
            }

            return vertexB;
        }

        /// <summary>
        /// Finds the undirected edge between a and b by scanning a's edge list; returns null if the
        /// two are not joined.
        /// </summary>
        private static NavEdge find_edge(NavVertex a, NavVertex b)
        {
            for (int i = 0, len = a.numEdges; i < len; i++)
            {
                var e = a.GetEdgeAt(i);
                if (e.start == a && e.end == b)
                {
                    return e;
                }

                if (e.start == b && e.end == a)
                {
                    return e;
                }
            }

            return null;
        }

        public NavEdge GetEdgeToTriangle(NavTriangle tri)
        {
            for (int i = 0, len = _edges.Length; i < len; i++)
            {
                if (_edges[i].GetOtherTriangle(this) == tri)
                {
                    return _edges[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when the point lies inside in XZ; otherwise returns the closest edge
        /// result.
        /// </summary>
        public InterPoint FindNearestEdgeTo(Vector3 v)
        {
            var it = Contains(v);
            if (it)
            {
                return null;
            }

            float dis = float.MaxValue;
            InterPoint result = null;
            for (int i = 0; i < 3; i++)
            {
                var lisd = edges[i].CaculateDistance(v);
                if (lisd.distance < dis)
                {
                    result = lisd;
                    dis = lisd.distance;
                }
            }

            return result;
        }

        public void Validate()
        {
            if (_dataInvalid)
            {
                _edges[0] = find_edge(vertexA, vertexB);
                _edges[1] = find_edge(vertexB, vertexC);
                _edges[2] = find_edge(vertexC, vertexA);
                if (_edges[0] == null)
                {
                    Debug.Log(vertexA.id.ToString() + "->" + vertexB.id.ToString());
                    Debug.Log(vertexA.numEdges.ToString() + ":" + vertexB.numEdges.ToString());
                }

                // The neighbor lookups dereference the edges found above, so each vertex pair must
                // already be joined by an edge.
                _neighbors[0] = edges[0].GetOtherTriangle(this);
                _neighbors[1] = edges[1].GetOtherTriangle(this);
                _neighbors[2] = edges[2].GetOtherTriangle(this);
                // The center is the vertex average, and the rect covers the triangle in XZ with z
                // used as the rect's y.
                center = new Vector3((vertexA.x + vertexB.x + vertexC.x) / 3.0f, (vertexA.y + vertexB.y + vertexC.y) / 3.0f, (vertexA.z + vertexB.z + vertexC.z) / 3.0f);
                var minx = Mathf.Min(vertexA.x, vertexB.x, vertexC.x);
                var maxx = Mathf.Max(vertexA.x, vertexB.x, vertexC.x);
                var minz = Mathf.Min(vertexA.z, vertexB.z, vertexC.z);
                var maxz = Mathf.Max(vertexA.z, vertexB.z, vertexC.z);

                rect = new Rect(minx, minz, maxx - minx, maxz - minz);
                plane = new UnityEngine.Plane(vertexA.ToVec(), vertexB.ToVec(), vertexC.ToVec());
                var pp = plane;
                normal = pp.normal;
                passable = terrainMode != 1;
                _dataInvalid = false;
            }
        }

        /// <summary>
        /// Clears the target list first, then adds up to three neighbors.
        /// </summary>
        public void GetNeighbors(List<NavTriangle> to)
        {
            to.Clear();
            for (int i = 0; i < 3; i++)
            {
                NavTriangle o = _edges[i].GetOtherTriangle(this);
                if (o != null)
                {
                    to.Add(o);
                }
            }
        }

        /// <summary>
        /// Zero when the point is inside in XZ; otherwise the smallest 3D distance to an edge
        /// segment.
        /// </summary>
        public float DistanceToPoint(Vector3 p)
        {
            if (Contains(p))
            {
                return 0;
            }

            float min = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float dis = VectorMath.DistanceToSegment(p, _edges[i].start.ToVec(), _edges[i].end.ToVec());
                if (dis < min)
                {
                    min = dis;
                }
            }

            return min;
        }

        public bool RayCast(Ray ray, out Vector3 point)
        {
            return PlaneMath3F.IntersectTriangle(ray.origin, ray.direction.normalized, vertexA.ToVec(), vertexB.ToVec(), vertexC.ToVec(), out point);
        }

        public bool RayCast(Vector3 position, Vector3 dir, out Vector3 point)
        {
            var ray = new Ray(position, dir);
            return RayCast(ray, out point);
        }

        /// <summary>
        /// Drops the point to y = 0 and casts straight up, giving the point on the triangle
        /// directly above that XZ position.
        /// </summary>
        public bool CaculatePointOnBase(Vector3 basePoint, out Vector3 point)
        {
            basePoint.y = 0;
            var ray = new Ray(basePoint, Vector3.up);
            return RayCast(ray, out point);
        }

        /// <summary>
        /// Sign of v relative to the a-to-b direction, with both taken relative to a in XZ.
        /// </summary>
        private static int GetSign(Vector2 v, NavVertex a, NavVertex b)
        {
            var nv = v - new Vector2(a.x, a.z);
            var bv = new Vector2(b.x, b.z) - new Vector2(a.x, a.z);
            return VectorMath.Sign(nv, bv);
        }

        /// <summary>
        /// Falls back to the input point when the vertical ray misses.
        /// </summary>
        public Vector3 CaculatePointOnTriangle(Vector3 point)
        {
            if (CaculatePointOnBase(point, out var cp))
            {
                return cp;
            }

            return point;
        }

        public Vector3 CaculatePointOnTriangle(Vector2 point)
        {
            return CaculatePointOnTriangle(new Vector3(point.x, 0, point.y));
        }

        public override string ToString()
        {
            return "tri " + this.id.ToString() + "{" + vertexA.id.ToString() + ":" + vertexB.id.ToString() + ":" + vertexC.id.ToString() + "}";
        }
    }
}
