/*
 * Collects the blocking edges near a point on a navigation mesh. Find spreads breadth-first over
 * edges from the triangle under the point, passing only through edges that lie within range and
 * are passable on some side. It keeps the edges passable on one side only whose open side faces
 * the point, decided by the sign of a cross product. It then drops each kept edge the point cannot
 * see directly, meaning the line from the point to that edge's midpoint crosses another kept edge.
 */
using System;
using System.Collections.Generic;
using pure.scene.nav.edit;
using pure.utils;
using pure.utils.mathTools;
using UnityEngine;

namespace pure.scene.nav.solver
{
    internal class BorderSolver
    {
        private NavGeometry _geom;
        private float _range;
        private Vector3 _point;
        internal BorderSolver(NavGeometry geom, Vector3 point,float range)
        {
            _geom = geom;
            _point = point;
            _range = range;
        }

        /// <summary>
        /// Throws when the point is over no triangle. The three start edges are explored even if
        /// they lie outside the range, since only neighbours are checked against it. The
        /// find.Contains and close checks keep any edge from being queued twice, so close.Add never
        /// meets a duplicate.
        /// </summary>
        public NavEdge[] Find()
        {
            var tri = _geom.FindTriangleUnderPoint(_point);
            if (tri == null)
            {
                throw new Exception("no triangle found");
            }

            var startEdges = new List<NavEdge>() { tri.edges[0], tri.edges[1], tri.edges[2] };

            var find = startEdges;
            var close = new Dictionary<NavEdge, bool>();
            var result = new List<NavEdge>();
            var outMapResult = new List<NavEdge>();
            while (find.Count > 0)
            {
                var n = find[0];
                find.RemoveAt(0);
                close.Add(n, true);
                n.GetNeighbor(result);
                for (int i = 0; i < result.Count; i++)
                {
                    var near = result[i];
                    if(VectorMath.DistanceToSegment(_point,near.start.ToVec(),near.end.ToVec())>_range)
                    {
                        continue;
                    }

                    if (near.CanPassTo(true) || near.CanPassTo(false))
                    {
                        if (!close.ContainsKey(near) && !find.Contains(near))
                        {
                            find.Add(near);
                        }
                    }
                }
                if (!n.CanPassTo(true) || !n.CanPassTo(false))
                {
                    if (n.CanPassTo(true) || n.CanPassTo(false))
                    {
                        // dir runs start to end when the left triangle is passable and end to
                        // start otherwise, which ties its direction to the open side. The edge is
                        // kept when the vector from the point to its nearest spot on the edge has
                        // a non-negative cross product with dir.
                        var dir = (n.leftTri != null && n.leftTri.passable ? n.end.ToVec2() - n.start.ToVec2() : n.start.ToVec2() - n.end.ToVec2());
                        var check = VectorMath.ToVec2(VectorMath.NearestToSegment(_point, n.start.ToVec(), n.end.ToVec())) - VectorMath.ToVec2(_point);
                        if (VectorMath.Cross(check, dir) >= 0)
                        {
                            outMapResult.Add(n);
                        }
                    }
                }
            }
            var final = new List<NavEdge>();
            var center = VectorMath.ToVec2(_point);
            for (int k = 0;k< outMapResult.Count; k++)
            {
                if(!IsCrossOther(center, outMapResult[k], outMapResult))
                {
                    final.Add(outMapResult[k]);
                }
            }
            return final.ToArray();
        }

        /// <summary>
        /// Returns true when the 2D segment from p to e's midpoint hits any other edge in ts; e
        /// itself is skipped by reference.
        /// </summary>
        private bool IsCrossOther(Vector2 p,NavEdge e,IList<NavEdge> ts)
        {
            if(e.start.id==113 && e.end.id == 73)
            {
                Debug.Log("missed");
            }
            var ev = VectorMath.ToVec2(e.GetCenter());
            for (int i=0;i<ts.Count;i++)
            {
                var te = ts[i];
                if (te != e)
                {
                    var s = te.start.ToVec2();
                    var end = te.end.ToVec2();
                    //p 在条边中，如果从p出发的一条直线与其他边相交则表示不在其中
                    if (LineMath2F.SegmentsIntersect(p, ev, s, end))
                    {
                        return true;
                    }
                }

            }
            return false;
        }

    }
}
