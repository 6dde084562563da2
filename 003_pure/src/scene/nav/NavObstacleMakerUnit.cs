/*
 * Traces the outlines of impassable areas on a navigation mesh as arrays of vertices.
 * Build(geometry) picks each edge that has a passable triangle on exactly one side and turns it so
 * the passable triangle is on its right. It then hands that edge list to the list overload, which
 * keeps calling create_coutours; each call consumes the edges it walks and returns one outline. A
 * walk goes from an edge's end vertex to the next such border edge through get_next, which uses
 * is_edge_connect when several border edges meet there. NavObstacleMakerUnit does a similar walk
 * vertex by vertex, starting from a single head vertex.
 */
using System.Collections.Generic;
using System.Linq;
using pure.scene.nav.edit;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;
namespace pure.scene.nav{
/// <summary>
/// Walks border edges vertex to vertex from head. Set scene and head before calling Make, which
/// stores the result in coutours; scene is only used in the error message.
/// </summary>
internal class NavObstacleMakerUnit
{
    internal string scene;
    internal NavVertex head;
    internal NavVertex[] coutours;

    /// <summary>
    /// A missing triangle counts as not passable, so the mesh border behaves like a wall.
    /// </summary>
    private static bool canpass(NavTriangle tri)
        => tri == null ? false : tri.passable;

    /// <summary>
    /// The queue never holds more than one vertex, because each step enqueues at most the single
    /// vertex next_edge returns. The close set ends the walk as soon as it would revisit a vertex.
    /// </summary>
    internal void Make()
    {
        var queue = new Queue<NavVertex>();
        var close = new HashSet<NavVertex>();
        queue.Enqueue(head);
        var cache = new List<NavVertex>();
        while (queue.Count > 0)
        {
            var vertex = queue.Dequeue();
            cache.Add(vertex);
            close.Add(vertex);
            var next = next_edge(vertex);
            if (next != null && !close.Contains(next))
            {
                close.Add(next);
                queue.Enqueue(next);
            }
        }

        // A single vertex is not an outline, so fewer than two leaves coutours empty. Otherwise
        // head is appended to close the loop only if the last vertex has an edge ending at head;
        // if not, the open chain is kept and an error is logged.
        if (cache.Count < 2)
        {
            cache.Clear();
        }
        else
        {
            var last = cache.Last();
            if (link_end(last, head))
            {
                cache.Add(head);
            }
            else
            {
                Debug.LogError($"{scene} obstacle begin with {head}");
            }
        }

        coutours = cache.ToArray();
    }

    /// <summary>
    /// Returns the end of the first edge at v that does not end at v itself and has a passable
    /// triangle on the right but not on the left. The order of v's edges decides between several
    /// matches, and the result is null when none matches.
    /// </summary>
    private static NavVertex next_edge(NavVertex v)
    {
        for (int k = 0; k < v.numEdges; k++)
        {
            var e = v.GetEdgeAt(k);
            if (e.end != v && !canpass(e.leftTri) && canpass(e.rightTri))
            {
                return e.end;
            }
        }

        return null;
    }

    /// <summary>
    /// True when any edge stored on v ends at to.
    /// </summary>
    private static bool link_end(NavVertex v, NavVertex to)
    {
        for (int k = 0; k < v.numEdges; k++)
        {
            if (v.GetEdgeAt(k).end == to)
            {
                return true;
            }
        }

        return false;
    }
}

    public static class NavObstacleTools
    {
        /// <summary>
        /// Empties to, then takes outlines off edges, which is changed in place, until edges is
        /// empty. count is compared before it is incremented, so the check first passes at 11,
        /// right after the twelfth outline is added, and at most twelve outlines come back.
        /// </summary>
        internal static List<NavVertex[]> Build(List<NavEdge> edges,List<NavVertex[]> to)
        {
            to.Clear();
            var close = new Dictionary<NavEdge, bool>();
            var count = 0;
            while (edges.Count > 0)
            {
                var cs = create_coutours(edges, close);
                to.Add(cs);
                if(count++>10)
                {
                    break;
                }
            }
            return to;
        }

        public static List<NavVertex[]> Build(NavGeometry geometry)
        {
            // map makes each shared edge get handled once, even though both of its triangles list
            // it.
            var map = new HashSet<NavEdge>();
            using (var l = new RecycleListVO<NavEdge>())
            {
                var src = l.list;

                for (int k = 0; k < geometry.numTriangles; k++)
                {
                    var tr = geometry.GetTriangleAt(k);
                    tr.Validate();
                    for (int j = 0; j < 3; j++)
                    {
                        var edge = tr.edges[j];
                        if(map.Contains(edge))
                        {
                            continue;
                        }
                        map.Add(edge);
                        // When only the left triangle is passable, both the triangles and the end
                        // vertices are swapped. This flips the edge so the passable side is on the
                        // right while its direction stays consistent with that side.
                        if (edge.leftTri != null && edge.leftTri.passable)
                        {
                            if (edge.rightTri != null && edge.rightTri.passable)
                            {

                            }
                            else
                            {
                                var t = edge.rightTri;
                                edge.rightTri = edge.leftTri;
                                edge.leftTri = t;
                                var v = edge.start;
                                edge.start = edge.end;
                                edge.end = v;
                            }
                        }
                        // After the flip, only edges passable on the right alone are kept. Edges
                        // passable on both sides are interior, and edges passable on neither side
                        // fail this test and are dropped.
                        if (edge.rightTri != null && edge.rightTri.passable)
                        {
                            if (edge.leftTri != null && edge.leftTri.passable)
                            {
                                continue;
                            }
                            else
                            {
                                src.Add(edge);
                            }
                        }
                    }
                }

                var to = new List<NavVertex[]>();
                return Build(src, to);
            }
        }
        //这种算法可能会有死循环,就是当周围的某些三角形间的边都不能通行，但是三角形本身可以通行
        static NavVertex[] create_coutours(IList<NavEdge> edges, IDictionary<NavEdge, bool> close)
        {
            // The outline starts from edges[0]. close is cleared so it only tracks edges of this
            // outline. Each walked edge is removed from edges and adds its start vertex, so the
            // result has one vertex per edge and does not repeat the first vertex at the end.
            var e = edges[0];
            close.Clear();
            using (var l = new RecycleListVO<NavVertex>())
            using (var q = new RecycleListVO<NavEdge>())
            {
                var cs = l.list;
                var queue = q.list;
                queue.Add(e);
                NavEdge last = null;
                // As in Make, the queue holds one edge at a time. The walk stops when get_next
                // finds nothing or returns an edge already in close, and last is then the final
                // edge walked.
                while (queue.Count > 0)
                {
                    last = queue[0];
                    queue.RemoveAt(0);
                    if (!close.ContainsKey(last))
                    {
                        close.Add(last, true);
                    }
                    else
                    {
                        Debug.Log($"{last} alreay in close map");
                    }
                    edges.Remove(last);
                    cs.Add(last.start);

                    var next_edge = get_next(last);
                    if (next_edge != null && !close.ContainsKey(next_edge))
                    {
                        queue.Add(next_edge);
                    }

                }

                // Putting the last edge back while others remain lets the next outline start from
                // where this one ended, unless this outline closed on itself.
                var closing = last != null ? get_next(last) : null;
                if (last != null && edges.Count != 0 && (closing == null || !close.ContainsKey(closing)))
                {
                    edges.Add(last);
                }
                return cs.ToArray();
            }
        }

        /// <summary>
        /// Looks at the edges meeting edge.end, other than edge itself, that are passable on the
        /// right only. A single candidate is taken directly. With several, the first one that
        /// is_edge_connect reaches by turning around the shared vertex is taken. With none, or none
        /// reachable, the result is null.
        /// </summary>
        static NavEdge get_next(NavEdge edge)
        {
            using (var l = new RecycleListVO<NavEdge>())
            {
                var ts = l.list;

                for (int k = 0; k < edge.end.numEdges; k++)
                {
                    var it = edge.end.GetEdgeAt(k);
                    if (it != edge)
                    {
                        if (it.leftTri == null || !it.leftTri.passable)
                        {
                            if (it.rightTri != null && it.rightTri.passable)
                            {
                                ts.Add(it);
                            }
                        }
                    }
                }

                NavEdge next = null;

                if (ts.Count == 1)
                {
                    next = ts[0];
                }
                else if (ts.Count > 1)
                {
                    for (int k = 0; k < ts.Count; k++)
                    {
                        var tt = ts[k];
                        if (is_edge_connect(edge, tt))
                        {
                            next = tt;
                            break;
                        }
                    }
                }
                return next;
            }
        }

        /// <summary>
        /// Turns around a.end one triangle at a time, starting from the triangle right of a, and
        /// reports whether it meets the triangle right of b. It gives up when it comes back to a,
        /// leaves the mesh, or steps into an impassable triangle, so only a fan of passable
        /// triangles links two border edges.
        /// </summary>
        static bool is_edge_connect(NavEdge a, NavEdge b)
        {
            var L = a.rightTri;
            var E = a;
            while (L != null)
            {
                if (b.rightTri == L)
                {
                    return true;
                }
                get_next_triangle(a.end, ref L, ref E);
                if (E == a)
                {
                    // 走了一圈回到起点仍未找到，可能是孤岛，回到起点的三角形没有
                    // 下一通行区域就会出现这个情况。
                    //出现这个问题的情况 就是当周围的某些三角形间的边都不能通行，但是三角形本身可以通行
                    return false;
                }

                if (L == null)
                {
                    return false;
                }

                if(!L.passable)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Steps from tri across its other edge that v.Contains accepts, setting tri to the
        /// triangle beyond that edge and edge to the edge itself. When no such edge exists both
        /// become null, which stops the loop in is_edge_connect.
        /// </summary>
        static void get_next_triangle(NavVertex v, ref NavTriangle tri, ref NavEdge edge)
        {
            for (int i = 0; i < tri.edges.Length; ++i)
            {
                var it = tri.edges[i];
                if (it != edge && v.Contains(it))
                {
                    tri = it.GetOtherTriangle(tri);
                    edge = it;
                    return;
                }
            }
            tri = null;
            edge = null;
        }
    }
}
