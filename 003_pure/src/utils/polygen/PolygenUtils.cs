/*
 * Polygon helpers over Vertex lists and Vector2 outlines: point-in-triangle and point-in-polygon
 * tests, area-weighted random sampling inside a triangulation, polygon overlap with the convex
 * hull of the shared region, outline tracing of a texture's opaque pixels, and offsetting of a
 * closed outline. Vertex positions are read in 2D by taking x and z, so the Vertex-based planar
 * routines work on the XZ plane. Sampling first picks a triangle with probability proportional to
 * its area, then a uniform point inside it. Overlap gathers candidate points and passes them to
 * CreateConvexOutside. The outline builders remove entries from the list they are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;
using Random = System.Random;

namespace pure.utils.polygen
{
    [Serializable]
    public class Vertex : IVertex
    {
        /// <summary>
        /// Not used by any geometry here; only ToString prints it.
        /// </summary>
        public int index;
        // position
        
        public float x;
        public float y;
        public float z;

        public Vector3 ToVec()
        {
            return new Vector3(x, y, z);
        }

        public void Set(float nx, float ny, float nz)
        {
            x = nx;
            y = ny;
            z = nz;
        }

        public void Set(Vector3 position)
        {
            Set(position.x, position.y, position.z);
        }
        
        /// <summary>
        /// The (x, z) pair is built as a Vector2 and widened implicitly to the Vector3 return type,
        /// so the result is (x, z, 0); callers storing it in a Vector2 get (x, z) back.
        /// </summary>
        public Vector3 ToVec2()
        {
            return new Vector2(x,z);
        }

        public override string ToString()
        {
            return $"v {index}";
        }
    }

    /// <summary>
    /// Holds three indices into a Vertex list, not positions.
    /// </summary>
    [Serializable]
    public class Triangle
    {
        public int a;
        public int b;
        public int c;
    }

    public static class PolygenUtils
    {
        private static int max_value(int a, int b, int c)
        {
            a = a > b ? a : b;
            return a > c ? a : c;
        }

        private static int min_value(int a, int b, int c)
        {
            a = a < b ? a : b;
            return a < c ? a : c;
        }

        /// <summary>
        /// Returns false rather than throwing for a null list or any out-of-range index. Otherwise
        /// it derives three signs from p's offsets to the corners and the edge vectors in the XZ
        /// plane, and reports inside only when all three agree.
        /// </summary>
        public static bool InsideTriangle(IList<Vertex> contours, Vector2 p, int a, int b, int c)
        {
            if (contours == null)
                return false;
            if (contours.Count <= max_value(a, b, c))
                return false;
            if (min_value(a, b, c) < 0)
                return false;
            Vector2 a1 = contours[a].ToVec2();
            Vector2 b1 = contours[b].ToVec2();
            Vector2 c1 = contours[c].ToVec2();
            int s0 = VectorMath.Sign(p - a1, b1 - a1);
            int s1 = VectorMath.Sign(p - b1, c1 - b1);
            int s2 = VectorMath.Sign(p - a1, a1 - c1);
            return s0 == s1 && s1 == s2;
        }

        /// <summary>
        /// Picks one triangle with probability proportional to its area. area[i] holds a running
        /// sum of cross-product magnitudes (twice each area, which cancels when normalised), so
        /// after dividing by total it is a cumulative distribution. For example, areas 1 and 3 give
        /// 0.25 and 1.0, and a draw of 0.6 selects the second triangle.
        /// </summary>
        private static Triangle random_triangle(IList<Vertex> contours, IList<Triangle> tris, Random rand)
        {
            var count = tris.Count;
            // The empty and single-triangle cases return before drawing a number, so they leave a
            // seeded Random untouched.
            switch (count) {
                case 0:
                    return null;
                case 1:
                    return tris[0];
            }
            
            var area = new float[count];
            var total = 0.0f;
            for (var i = 0; i < count; i++) {
                var tri = tris[i];
                var a = contours[tri.a].ToVec();
                var b = contours[tri.b].ToVec();
                var c = contours[tri.c].ToVec();
                var ab = b - a;
                var ac = c - a;
                var normal = Vector3.Cross(ab, ac);
                var nm = normal.magnitude;
                area[i] = nm + total;
                total += nm;
            }

            var percentage = rand != null ? (float)rand.NextDouble() : UnityEngine.Random.value;
            for (var i = 0; i < area.Length; i++) {
                area[i] /= total;
                if (percentage < area[i]) {
                    return tris[i];
                }
            }

            throw new Exception("Should not happen");
        }

        /// <summary>
        /// An empty array yields the zero vector. Otherwise a given seed supplies up to three
        /// numbers: one to choose the triangle (skipped when there is only one) and two for the
        /// point inside it.
        /// </summary>
        public static Vector2 RandomPosition2(IList<Vertex> contours, Triangle[] tris, Random seed = null)
        {
            if (tris.Length == 0) return Vector2.zero;
            var tri = random_triangle(contours, tris,seed);
            return random_vec2(contours, tri.a, tri.b, tri.c, seed);
        }

        private static Vector2 random_vec2(IList<Vertex> contours, int a, int b, int c, Random rand)
        {
            Vector2 p0 = contours[a].ToVec2();
            Vector2 p1 = contours[b].ToVec2();
            Vector2 p2 = contours[c].ToVec2();

            var r1 = rand != null ? (float)rand.NextDouble() : UnityEngine.Random.value;
            var r2 = rand != null ? (float)rand.NextDouble() : UnityEngine.Random.value;
            // Uniform sampling in a triangle: with s = sqrt(r1), the weights (1-s), s(1-r2) and
            // s*r2 always sum to 1, and the square root counters the clustering toward p0 that
            // plain r1 would cause. For example, r1 = 0.25 and r2 = 0.5 give weights 0.5, 0.25 and
            // 0.25.
            return (1 - Mathf.Sqrt(r1)) * p0 + Mathf.Sqrt(r1) * (1 - r2) * p1 + Mathf.Sqrt(r1) * r2 * p2;
        }

        public static Vector3 RandomPosition3(IList<Vertex> contours, Triangle[] tris, Random seed = null)
        {
            if (tris.Length == 0) return Vector3.zero;
            var tri = random_triangle(contours, tris,seed);
            return random_vec3(contours, tri.a, tri.b, tri.c, seed);
        }

        
        /// <summary>
        /// Same barycentric formula as random_vec2, but it keeps all of x, y and z.
        /// </summary>
        private static Vector3 random_vec3(IList<Vertex> contours, int a, int b, int c, Random rand)
        {
            var p0 = contours[a].ToVec();
            var p1 = contours[b].ToVec();
            var p2 = contours[c].ToVec();

            var r1 = rand != null ? (float)rand.NextDouble() : UnityEngine.Random.value;
            var r2 = rand != null ? (float)rand.NextDouble() : UnityEngine.Random.value;
            return (1 - Mathf.Sqrt(r1)) * p0 + Mathf.Sqrt(r1) * (1 - r2) * p1 + Mathf.Sqrt(r1) * r2 * p2;
        }
        
        /// <summary>
        /// Counts the edges, wrapping from the last vertex to the first, whose y span straddles p.y
        /// and whose crossing x lies right of p; an odd count means inside. The half-open straddle
        /// test counts a vertex shared by two edges once, and it guarantees v.y differs from u.y
        /// before the division.
        /// </summary>
        public static bool Contains(Vector2 p, IList<Vector2> vertices)
        {
            var crossings = 0;
            //潜行射线检测函数判定
            for (int i = 0,l =vertices.Count; i < l;i++) {
                var u = vertices[i];
                var v = vertices[(i+1)%l];
                if (u.y <= p.y && v.y > p.y ||u.y > p.y &&v.y <= p.y) {
                    if (p.x < u.x + (p.y - u.y) / (v.y - u.y)*(v.x - u.x)) {
                        crossings++;
                    }
                }
            }
            return (crossings& 1)==1;
        }


        /// <summary>
        /// Use this when only the yes or no answer matters; the computed region is discarded.
        /// </summary>
        public static bool Overlap(IList<Vector2> poly1, IList<Vector2> poly2)
        {
            List<Vector2> interPoly = new List<Vector2>();
            return Overlap(poly1, poly2, interPoly);
        }
        public static bool Overlap(IList<Vector2> poly1, IList<Vector2> poly2, out List<Vector2> interPoly)
        {
            interPoly = new List<Vector2>();
            return Overlap(poly1, poly2, interPoly);
        }

        /// <summary>
        /// Collects every point where an edge of one polygon crosses an edge of the other, plus
        /// each vertex of one polygon lying inside the other, then replaces interPoly with the
        /// convex hull of those points. The bounding-rectangle check rejects distant pairs before
        /// the pairwise edge loop. If either input has fewer than three vertices, it returns false
        /// and leaves interPoly empty.
        /// </summary>
        public static bool Overlap(IList<Vector2> poly1, IList<Vector2> poly2, List<Vector2> interPoly)
        {
            //clear interpoly
            interPoly.Clear();
            //check size
            if(poly1.Count < 3 || poly2.Count < 3) return false;
            //check rect
            var rect1 = RectMath2F.CaculateBoundary(poly1);
            var rect2 = RectMath2F.CaculateBoundary(poly2);
            if (!rect1.Overlaps(rect2)) {
                return false;
            }
            //check lines intersect
            for (int i = 0; i < poly1.Count; i++) {
                int j = (i + 1) % poly1.Count;
                for (int m = 0; m < poly2.Count; m++) {
                    int n = (m + 1) % poly2.Count;
                    if (LineMath2F.SegmentsIntersect(poly1[i], poly1[j], poly2[m], poly2[n], out var p)) {
                        interPoly.Add(p);
                    }
                }
            }
            //check not intersect points
            for (int i = 0; i < poly1.Count; i++) {
                if (Contains(poly1[i], poly2)) {
                    interPoly.Add(poly1[i]);
                }
            }

            for (int i = 0; i < poly2.Count; i++) {
                if (Contains(poly2[i], poly1)) {
                    interPoly.Add(poly2[i]);
                }
            }

            if (interPoly.Count <= 0) {
                return false;
            } else {
                // The points are copied into a scoped list first, because CreateConvexOutside
                // clears its output list and removes points from its input.
                using var rentOut = new RecycleListVO<Vector2>();
                var vts = rentOut.list;
                vts.AddRange(interPoly);
                CreateConvexOutside(vts, interPoly);
                return true;
            }
        }
        

        /// <summary>
        /// Collects the coordinates of every pixel whose alpha is above zero, then traces an
        /// outline around them with CreateConcaveOutside. GetPixel needs the texture to be readable
        /// in Unity.
        /// </summary>
        public static List<Vector2> GetTextureContours(Texture2D tex)
        {
            var points = new List<Vector2>();
            for (int i = 0; i < tex.width; i++) {
                for (int j = 0; j < tex.height; j++) {
                    var p = tex.GetPixel(i, j);
                    if (p.a > 0) {
                        points.Add(new Vector2(i, j));
                    }
                }
            }
            return CreateConcaveOutside(points);
        }

        /// <summary>
        /// Walks from the leftmost point. At each step it tries squared radius 1, 2, 3 and so on
        /// until some remaining point is in reach, and among those takes the one whose direction
        /// turns least from the previous step, starting from straight up (0,1). Each visited point
        /// is removed from corners, so the caller's list ends up empty. An empty corners list
        /// throws when the sorted list is indexed.
        /// </summary>
        public static List<Vector2> CreateConcaveOutside(List<Vector2> corners)
        {
            var vertices = new List<Vector2>();
            var startPoint = corners.OrderBy(a => a.x).ToList()[0];
            var point = new Vector2();
            var v = Vector2.zero;
            var tempV = new Vector2(0, 1);
            var clamp = Vector2.zero;
            vertices.Add(startPoint);
            corners.Remove(startPoint);
            if (corners.Count == 0)
                return vertices;
            do {
                var minDelAngle = 360f;
                var have = false;
                int  increase = 0;
                while (!have) {
                    increase++;
                    for (int i = 0; i < corners.Count; i++) {
                        var vert = corners[i];
                        if (vert == startPoint)
                            continue;
                        // increase is a squared-distance limit: on a pixel grid the first pass
                        // reaches the four direct neighbours (squared distance 1) and the second
                        // adds the diagonals (2).
                        if (Vector2.SqrMagnitude(vert - startPoint) > increase)
                            continue;
                        clamp.x = vert.x - startPoint.x;
                        clamp.y = vert.y - startPoint.y;
                        var angle = Vector3.Angle(tempV, clamp);
                        if (angle < minDelAngle) {
                            minDelAngle = angle;
                            point = vert;
                            have = true;
                        }
                    }
                }

                // An angle of zero means the new point continues the last segment's direction, so
                // the middle vertex lies on a straight run and is dropped.
                if (vertices.Count >= 2) 
                {
                    tempV = point - vertices[vertices.Count - 2];
                    v = vertices[vertices.Count - 1] - vertices[vertices.Count - 2];
                    if (Vector3.Angle(tempV,v).Equals(0f)) {
                        vertices.RemoveAt(vertices.Count - 1);
                    }
                }
                vertices.Add(point);
                corners.Remove(point);
                // tempV becomes the direction of the step just taken, so the next search prefers
                // the point that turns least from it.
                tempV.x = (point.x - startPoint.x);
                tempV.y = (point.y - startPoint.y);
                startPoint = point;
                point = Vector2.zero;
            } while (corners.Count > 0);
            return vertices;
        }

        
        /// <summary>
        /// Gift-wrapping hull: from the leftmost point it repeatedly picks the remaining point
        /// whose direction makes the smallest unsigned angle with the previous step, until it comes
        /// back to the start. Chosen points are removed from corners, but the start point stays
        /// there, which lets the walk close on it. When to is given it is cleared and filled, so it
        /// must be a different list from corners. Collinear middle vertices are dropped as in
        /// CreateConcaveOutside.
        /// </summary>
        public static List<Vector2> CreateConvexOutside(List<Vector2> corners, List<Vector2> to = null)
        {
            var vertices = to ?? new List<Vector2>();
            vertices.Clear();
            // 获得排序列表
            var startPoint = corners.OrderBy(a => a.x).ToList()[0];
            var point = Vector2.zero;
            var start = startPoint;
            var tempV = new Vector2(0, 1);
            var clamp = Vector2.zero;
            vertices.Add(startPoint);
            do {
                var minDelAngle = 360f;
                for (int i = 0; i < corners.Count; i++) {
                    var vert = corners[i];
                    if (vert == startPoint)
                        continue;
                    clamp.x = vert.x - startPoint.x;
                    clamp.y = vert.y - startPoint.y;
                    var angle = Vector3.Angle(tempV, clamp);
                    if (angle < minDelAngle) {
                        minDelAngle = angle;
                        point = vert;
                    }
                }

                if (vertices.Count >= 2) 
                {
                    tempV = point - vertices[vertices.Count - 2];
                    clamp = vertices[vertices.Count - 1] - vertices[vertices.Count - 2];
                    if (Vector3.Angle(tempV,clamp).Equals(0f)) {
                        vertices.RemoveAt(vertices.Count - 1);
                    }
                }
                vertices.Add(point);
                corners.Remove(point);
                tempV.x = (point.x - startPoint.x);
                tempV.y = (point.y - startPoint.y);
                startPoint = point;
                point = Vector2.zero;
            } while (startPoint != start);
            return vertices;
        }        
        /// <summary>
        /// Offsets a closed outline by moving each vertex along the corner bisector. w is the
        /// outgoing unit edge direction minus the incoming one, and k is their 2D cross product,
        /// the sine of the turn. Scaling w by offset/k keeps both neighbouring edges at distance
        /// offset. For example, incoming (1,0) and outgoing (0,1) give k = 1 and w = (-1,1), so the
        /// vertex moves by offset along both axes. Only x and z change, and results are appended to
        /// to without clearing it.
        /// </summary>
        public static void Expend(IList<Vector3> pList,List<Vector3> to , float offset)
        {
            using var rent = new RecycleListVO<Vector3>();
            var edges = rent.list;
            for (int i = 0, c = pList.Count; i < c; i++) {
                var nextId = (i == c - 1 ? 0 : i + 1);
                var edge = pList[nextId] - pList[i];
                edges.Add(edge.normalized);
            }
            for (int i = 0, c = pList.Count; i < c; i++) {
                var prevId = (i == 0 ? c - 1 : i - 1);
                var e0 = i;
                var k = VectorMath.Cross(edges[prevId].ToVec2(), edges[e0].ToVec2());
                // Nearly parallel edges would divide by almost zero, so a tiny k is replaced with
                // a small positive constant, dropping its sign.
                if (Mathf.Abs(k) < 0.00001f) k = 0.00001f;
                var w = edges[e0] - edges[prevId];
                var point = pList[i];
                point.x = pList[i].x + offset / k * w.x;
                point.z = pList[i].z + offset / k * w.z;
                to.Add(point);
            }
        }
        
        /// <summary>
        /// Copies the Vertex positions into a scoped Vector3 list and passes it to the Vector3
        /// overload.
        /// </summary>
        public static void Expend(IList<Vertex> pList, List<Vector3> to, float offset)
        {
            using var lv3 = new RecycleListVO<Vector3>();
            var list = lv3.list;
            for (int i = 0; i < pList.Count; i++) {
                list.Add(pList[i].ToVec());
            }
            Expend(list, to, offset);
        }
        
    }
}
