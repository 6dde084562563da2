/*
 * Directed edge between two vertices, with a triangle slot on each side; left and right are taken
 * relative to start->end. Geometry helpers work from the endpoints: midpoint, 2D cross product,
 * nearest point and segment intersection through the math utilities. Neighbour and side queries
 * follow the vertices' edge lists and the two triangle slots when walking the mesh.
 */
using System.Collections.Generic;
using UnityEngine;
using pure.utils.mathTools;

// ------------------ NavEdge ------------------

namespace pure.scene.nav.edit
{
    public class NavEdge
    {
        public int id;
        public NavVertex start;
        public NavVertex end;
        public NavTriangle leftTri;
        public NavTriangle rightTri;

        public NavEdge()
        {
        }

        /// <summary>
        /// Both parameters are optional, yet new NavEdge() still binds to the parameterless
        /// constructor, which C# prefers.
        /// </summary>
        public NavEdge(NavVertex a = null, NavVertex b = null)
        {
            start = a;
            end = b;
        }

        /// <summary>
        /// Makes fresh vertices, so the edge shares no vertex with any mesh and has no links.
        /// </summary>
        public NavEdge(Vector3 a, Vector3 b)
        {
            start = new NavVertex(a);
            end = new NavVertex(b);
        }

        /// <summary>
        /// Flips the direction and swaps the triangles too, so each triangle stays on the same
        /// geometric side.
        /// </summary>
        public void Reverse()
        {
            var temp = start;
            start = end;
            end = temp;
            var temp_tri = leftTri;
            leftTri = rightTri;
            rightTri = temp_tri;
        }

        /// <summary>
        /// Matches by reference and returns null when the vertex is neither endpoint.
        /// </summary>
        public NavVertex GetOtherCorner(NavVertex corner)
        {
            if (corner == start)
            {
                return end;
            }
            if (corner == end)
            {
                return start;
            }
            return null;
        }

        public Vector3 GetCenter()
        {
            return new Vector3((start.x + end.x) * 0.5f, (start.y + end.y) * 0.5f, (start.z + end.z) * 0.5f);
        }

        /// <summary>
        /// Returns null when tri is on neither side or when the other side is empty.
        /// </summary>
        public NavTriangle GetOtherTriangle(NavTriangle tri)
        {
            if (leftTri == tri)
            {
                return rightTri;
            }
            if (rightTri == tri)
            {
                return leftTri;
            }
            return null;
        }

        /// <summary>
        /// The sign tells which way e turns from this edge in the 2D projection; zero means
        /// parallel.
        /// </summary>
        public float Cross(NavEdge e)
        {
            return pure.utils.mathTools.VectorMath.Cross(end.ToVec2() - start.ToVec2(), e.end.ToVec2() - e.start.ToVec2());
        }

        /// <summary>
        /// Appends every other edge touching either endpoint. The list is not cleared, and an edge
        /// sharing both endpoints is added twice.
        /// </summary>
        public void GetNeighbor(List<NavEdge> to)
        {
            for (var i = 0; i < this.start.numEdges; ++i)
            {
                var e = this.start.GetEdgeAt(i);
                if (e != this)
                {
                    to.Add(e);
                }
            }
            for (var i = 0; i < this.end.numEdges; ++i)
            {
                var e = this.end.GetEdgeAt(i);
                if (e != this)
                {
                    to.Add(e);
                }
            }
        }

        /// <summary>
        /// Fills only edge, point and distance; triangle stays null.
        /// </summary>
        public InterPoint CaculateDistance(Vector3 v)
        {
            var ip = new InterPoint();
            ip.edge = this;
            ip.point = pure.utils.mathTools.VectorMath.NearestToSegment(v, start.ToVec(), end.ToVec());
            var delta = v - ip.point;
            ip.distance = delta.magnitude;
            return ip;
        }

        public bool Intersection(Vector3 a, Vector3 b, out Vector2 interPoint)
        {
            return pure.utils.mathTools.LineMath2F.SegmentsIntersect(start.ToVec2(), end.ToVec2(), a.ToVec2(), b.ToVec2(), out interPoint);
        }

        public bool Intersection(Vector2 a, Vector2 b, out Vector2 interPoint)
        {
            return pure.utils.mathTools.LineMath2F.SegmentsIntersect(start.ToVec2(), end.ToVec2(), a, b, out interPoint);
        }

        public bool Intersection(NavEdge edge, out Vector2 interPoint)
        {
            return pure.utils.mathTools.LineMath2F.SegmentsIntersect(start.ToVec2(), end.ToVec2(), edge.start.ToVec2(), edge.end.ToVec2(), out interPoint);
        }

        /// <summary>
        /// Returns false when that side has no triangle, otherwise the triangle's passable flag.
        /// </summary>
        public bool CanPassTo(bool left)
        {
            var tri = left ? leftTri : rightTri;
            if (tri == null)
            {
                return false;
            }
            return tri.passable;
        }

        /// <summary>
        /// Places the 2D hit back in 3D: x from x, z from the 2D y, and y left at 0.
        /// </summary>
        public bool Intersection(NavEdge edge, out Vector3 interPoint)
        {
            interPoint = new Vector3();
            Vector2 p2;
            if (Intersection(edge, out p2))
            {
                interPoint.x = p2.x;
                interPoint.z = p2.y;
                return true;
            }
            return false;
        }

        public void Clear()
        {
            start = null;
            end = null;
            leftTri = null;
            rightTri = null;
        }

        public override string ToString()
        {
            return $"{id}: {start.id}->{end.id}";
        }

        /// <summary>
        /// Compares direction by reference, so the same two vertices in reverse order are not
        /// equal.
        /// </summary>
        public bool Equal(NavEdge rhs)
        {
            return rhs.start == start && rhs.end == end;
        }
    }
}
