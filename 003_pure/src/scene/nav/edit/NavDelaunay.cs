/*
 * Builds a Delaunay-style triangulation of a vertex list in the x-z plane. CreateContours first
 * walks the convex hull by gift wrapping. It records hull vertices in contours and can seed
 * edgeList with the hull edges. Triangulate then walks edgeList by index. For each edge still open
 * on one side, it picks the vertex on that side that sees the edge under the widest angle, builds
 * that triangle and appends any new side edges. The list grows until no open edge can be closed.
 * The three shared lists hold all results, and Triangulate clears them first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace pure.scene.nav.edit
{
    internal class NavDelaunay
    {
        /// <summary>
        /// Extent in the x-z plane: Rect x and y hold the minimum x and z, and width and height
        /// hold the spans. Either CalcBound or CreateContours sets it.
        /// </summary>
        internal Rect bounds { get; private set; }

        internal void Triangulate(List<NavVertex> vertices)
        {
            edgeList.Clear();
            triangles.Clear();
            contours.Clear();

            Vector2 va, vb, vs;
            foreach (var vert in vertices)
            {
                // Old links must go, because the side-edge lookup below searches center's edges
                // and would otherwise reuse stale edges from an earlier run.
                vert.RemoveAllEdges();
            }
            // Seeds edgeList with the hull edges, which run with the interior on their right, so
            // the first pass fills every hull edge's inner side.
            CreateContours(vertices, true);
            va = new Vector2();
            vb = new Vector2();
            vs = new Vector2();
            // This is an index loop because edges appended inside the body are visited later in
            // the same pass; the loop ends once every edge has been visited once.
            for (int ei = 0; ei < edgeList.Count; ei++)
            {
                NavEdge edge = edgeList[ei];
                NavVertex center = null;
                float bestMaxAngle = 0;
                float bestMinAngle = 0;

                // Only edges with an open side are expanded; an edge with triangles on both sides
                // is finished.
                if (edge.leftTri == null || edge.rightTri == null)
                {

                    // Makes the open side always the right one; Reverse swaps the triangles along
                    // with the endpoints.
                    if (edge.rightTri != null)
                    {
                        edge.Reverse();
                    }

                    foreach (NavVertex v in vertices)
                    {
                        va.x = edge.end.x - edge.start.x;
                        va.y = edge.end.z - edge.start.z;
                        vb.x = v.x - edge.start.x;
                        vb.y = v.z - edge.start.z;

                        // A negative cross product puts v on the right of start->end, the open
                        // side. Example: edge (0,0)->(1,0) and v (0.5,-1) give 1*(-1) - 0.5*0 =
                        // -1, so v qualifies.
                        if (va.x * vb.y - vb.x * va.y < 0)
                        {
                            vs.x = v.x - edge.end.x;
                            vs.y = v.z - edge.end.z;

                            // Angle at v between the directions to start and end. The vertex with
                            // the widest angle gives a circle through start, end and v that holds
                            // no other candidate on that side, which is the empty-circle rule.
                            float curMaxAngle = GetAngleBetween(vb, vs);
                            if (curMaxAngle > bestMaxAngle)
                            {
                                bestMaxAngle = curMaxAngle;
                                bestMinAngle = GetAngleBetween(va, vb);
                                center = v;
                            }
                            else if (curMaxAngle.Equals(bestMaxAngle))
                            {
                                float minAngle = GetAngleBetween(va, vb);
                                if (minAngle > bestMinAngle)
                                {
                                    bestMinAngle = minAngle;
                                    center = v;
                                }
                            }
                        }
                    }
                    // When no vertex lies on the open side, as on the outer side of a hull edge,
                    // the edge stays open.
                    if (center != null)
                    {
                        NavEdge leftEdge = null;
                        NavEdge rightEdge = null;
                        // CreateTriangle hands back an already listed equal triangle when there is
                        // one, so the Contains check keeps the list free of duplicates.
                        NavTriangle triangle = CreateTriangle(center, edge.start, edge.end);

                        if (!triangles.Contains(triangle))
                        {
                            triangles.Add(triangle);
                        }

                        // Finds existing start–center and end–center edges among center's links,
                        // so shared edges are reused rather than doubled.
                        for (int i = 0; i < center.numEdges; i++)
                        {
                            NavEdge e = center.GetEdgeAt(i);
                            NavVertex V = e.GetOtherCorner(center);
                            if (V == edge.start)
                            {
                                leftEdge = e;
                            }
                            else if (V == edge.end)
                            {
                                rightEdge = e;
                            }
                        }
                        // Triangle start, end, center has its interior on the right of start->end,
                        // end->center and center->start. So an edge stored as start->center has it
                        // on the left, and one stored as center->start has it on the right.
                        if (leftEdge != null)
                        {
                            if (leftEdge.end == center)
                            {
                                leftEdge.leftTri = triangle;
                            }
                            else
                            {
                                leftEdge.rightTri = triangle;
                            }
                        }
                        else
                        {
                            leftEdge = new NavEdge(edge.start, center);
                            leftEdge.leftTri = triangle;
                            leftEdge.start.AddEdge(leftEdge);
                            leftEdge.end.AddEdge(leftEdge);
                            edgeList.Add(leftEdge);
                        }
                        // Same rule for the end side: end->center has the triangle on its right,
                        // and center->end has it on its left.
                        if (rightEdge != null)
                        {
                            if (rightEdge.end == center)
                            {
                                rightEdge.rightTri = triangle;
                            }
                            else
                            {
                                rightEdge.leftTri = triangle;
                            }
                        }
                        else
                        {
                            rightEdge = new NavEdge(edge.end, center);
                            rightEdge.rightTri = triangle;
                            rightEdge.start.AddEdge(rightEdge);
                            rightEdge.end.AddEdge(rightEdge);
                            edgeList.Add(rightEdge);
                        }

                        // Closes the right side of the edge being processed.
                        edge.rightTri = triangle;
                    }
                }
            }
        }

        /// <summary>
        /// Linear search for a listed triangle that Equals the new one, so later passes attach
        /// edges to the same instance.
        /// </summary>
        NavTriangle CreateTriangle(NavVertex a, NavVertex b, NavVertex c)
        {
            NavTriangle result = new NavTriangle(a, b, c);

            foreach (var t in triangles)
            {
                if (t.Equals(result))
                {
                    return t;
                }
            }
            return result;
        }

        /// <summary>
        /// Bounds of all vertices without building edges; an empty list leaves infinite values in
        /// the rect.
        /// </summary>
        internal void CalcBound(List<NavVertex> vertices)
        {
            float minX = float.PositiveInfinity;
            float maxX = float.NegativeInfinity;
            float minZ = float.PositiveInfinity;
            float maxZ = float.NegativeInfinity;

            foreach (var v in vertices)
            {
                minX = Mathf.Min(minX, v.x);
                maxX = Mathf.Max(maxX, v.x);
                minZ = Mathf.Min(minZ, v.z);
                maxZ = Mathf.Max(maxZ, v.z);
            }
            bounds = new Rect(minX, minZ, maxX - minX, maxZ - minZ);
        }

        /// <summary>
        /// Gift-wrapping walk of the convex hull. It starts at the leftmost vertex facing +z and,
        /// at each step, takes the vertex whose direction turns least from the previous step, until
        /// it returns to the start. Hull vertices go into contours in walk order, and with addEdge
        /// each step also adds a linked edge. An empty or single-vertex list throws, because no
        /// next vertex exists.
        /// </summary>
        internal void CreateContours(List<NavVertex> vertices, bool addEdge)
        {
            var starVertex = FindStarV(vertices);
            var currentNode = starVertex;
            NavVertex nextNode = null;
            var lastNode = starVertex;
            Vector2 p0; p0 = new Vector2();
            // The initial heading is +z, with Vector2 y standing for world z. Every other vertex
            // lies at or right of the leftmost one, so with x right and z up the walk goes
            // clockwise and leaves the interior on each edge's right.
            p0 = new Vector2(0, 1);

            Vector2 p1; p1 = new Vector2();
            float minX = float.PositiveInfinity;
            float maxX = float.NegativeInfinity;
            float minZ = float.PositiveInfinity;
            float maxZ = float.NegativeInfinity;
            do
            {
                AddToContours(currentNode);
                // 7 exceeds π, the largest angle GetAngleBetween returns, so the first candidate
                // always replaces it.
                float closestAngle = 7;
                foreach (var vertex in vertices)
                {
                    if (vertex != currentNode)
                    {
                        p1.x = vertex.x - currentNode.x;
                        p1.y = vertex.z - currentNode.z;
                        var R = GetAngleBetween(p0, p1);
                        if (R < closestAngle)
                        {
                            closestAngle = R;
                            nextNode = vertex;
                        }
                    }
                }
                if (nextNode == null)
                {
                    throw new System.Exception("next is null");
                }
                if (addEdge)
                {
                    var edge = new NavEdge(currentNode, nextNode);
                    currentNode.AddEdge(edge);
                    nextNode.AddEdge(edge);
                    edgeList.Add(edge);
                }
                minX = Mathf.Min(minX, currentNode.x, nextNode.x);
                maxX = Mathf.Max(maxX, currentNode.x, nextNode.x);
                minZ = Mathf.Min(minZ, currentNode.z, nextNode.z);
                maxZ = Mathf.Max(maxZ, currentNode.z, nextNode.z);

                // The step just taken becomes the reference direction for the next turn.
                p0.x = nextNode.x - currentNode.x;
                p0.y = nextNode.z - currentNode.z;
                currentNode = nextNode;
                nextNode = null;
            }
            while (currentNode != lastNode);
            bounds = new Rect(minX, minZ, maxX - minX, maxZ - minZ);
        }

        void AddToContours(NavVertex v)
        {
            if (!contours.Contains(v))
            {
                contours.Add(v);
            }
        }

        /// <summary>
        /// Returns the leftmost vertex by x; the first one wins a tie, and an empty list gives
        /// null.
        /// </summary>
        NavVertex FindStarV(List<NavVertex> vs)
        {
            float minX = float.MaxValue;
            NavVertex star = null;
            foreach (var v in vs)
            {
                if (v.x < minX)
                {
                    star = v;
                    minX = v.x;
                }
            }
            return star;
        }

        /// <summary>
        /// Unsigned angle in radians, from 0 to π, or 0 when either vector has zero length. The
        /// cosine is clamped to [-1, 1] so rounding cannot push Acos out of range. The result is
        /// then floored to ten decimal places. Example: (1,0) and (0,1) give about 1.5707963.
        /// </summary>
        float GetAngleBetween(Vector2 v0, Vector2 v1)
        {
            float dotp = v0.magnitude;
            float dotp1 = v1.magnitude;
            if (dotp.Equals(0.0f) || dotp1.Equals(0.0f))
            {
                return 0;
            }
            return Mathf.Floor(Mathf.Acos(Mathf.Clamp((v0.x * v1.x + v0.y * v1.y) / (dotp * dotp1), -1.0f, 1.0f)) * 10000000000.0f) / 10000000000.0f;
        }

        /// <summary>
        /// Shared results: edges in creation order with hull edges first, unique triangles, and
        /// hull vertices in walk order. Triangulate clears all three, but CreateContours alone does
        /// not.
        /// </summary>
        internal readonly List<NavEdge> edgeList = new List<NavEdge>();
        internal readonly List<NavTriangle> triangles = new List<NavTriangle>();
        internal readonly List<NavVertex> contours = new List<NavVertex>();
    }
}
