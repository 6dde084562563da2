/*
 * Spatial index over nav triangles in the XZ plane: each node is an axis-aligned cell, and its
 * children split it into four equal quarters, built lazily up to maxLevel. Insert pushes a
 * triangle down to the deepest cell that fully contains its bounding rect, so large or straddling
 * triangles stay on upper nodes, and each triangle records its node in qNode. Lookups descend from
 * a node through intersecting or containing children, whereas FindNeareastPassableTrianleToPoint
 * climbs from a leaf toward the root. Dispose returns the pooled triangle lists.
 */
using System;
using System.Collections.Generic;
using pure.utils.memory;

using UnityEngine;

namespace pure.scene.nav.edit
{
    public class NavQTreeNode:IDisposable
    {
        /// <summary>
        /// Cell origin and size. right and bottom are refreshed only by SetTo, so set these values
        /// through SetTo rather than directly.
        /// </summary>
        public float x;
        public float y;
        public float width;
        public float height;
        /// <summary>
        /// Depth limit copied into every child; a node whose level equals maxLevel keeps all the
        /// triangles it receives and never builds children.
        /// </summary>
        public int maxLevel;

        public float right { get; private set; }
        public float bottom { get; private set; }
        public int index { get; private set; }
        public int level { get; private set; }
        public NavQTreeNode parent { get; private set; }
        public int numTriangles { get; private set; }
        /// <summary>
        /// Zero until children are first built, then always four.
        /// </summary>
        public int numNode => _nodes == null ? 0 : _nodes.Length;
        private NavQTreeNode[] _nodes;
        private List<NavTriangle> _triangles;

        /// <summary>
        /// 插入一个网格
        /// </summary>
        /// <param name="tri"></param>
        public void Insert(NavTriangle tri)
        {
            // Every node the insert passes through gets a pooled list, even if the triangle ends
            // up deeper.
            if (_triangles == null)
            {
                _triangles = ListPool<NavTriangle>.Get();
            }

            var rect = tri.rect;
            // Building children here means any insert below maxLevel creates four children, even
            // if none of them fits the triangle.
            if (level < maxLevel)
            {
                BuildChildren();
                for (int i = 0; i < 4; i++)
                {
                    if (_nodes[i].ContainsRect(rect))
                    {
                        _nodes[i].Insert(tri);
                        return;
                    }
                }
            }

            // A triangle already stored elsewhere is detached first, so re-inserting it after its
            // rect changes relocates it instead of duplicating it.
            if (tri.qNode != null)
            {
                tri.qNode.Remove(tri);
            }

            // A rect outside this node is not stored, so inserting outside the root leaves the
            // triangle detached with qNode null.
            if (ContainsRect(rect) && tri.qNode != this)
            {
                tri.qNode = this;
                _triangles.Add(tri);
                numTriangles++;
            }
        }

        public void Remove(NavTriangle tri)
        {
            if (tri.qNode == this)
            {
                if (_triangles != null && _triangles.Remove(tri))
                {
                    numTriangles--;
                }

                tri.qNode = null;
            }
        }

        /// <summary>
        /// Appends to the list without clearing it. A triangle is added when its own bounding rect
        /// overlaps the area, even if the triangle shape does not. The node test uses strict
        /// overlap, so an area that only touches a cell border skips that cell.
        /// </summary>
        public List<NavTriangle> GetTrianglesInRectangle(Rect area, List<NavTriangle> to)
        {
            if (Intersects(area))
            {
                PushTrianglsToListInArea(area, to);
                if (_nodes != null)
                {
                    foreach (var child in _nodes)
                    {
                        child.GetTrianglesInRectangle(area, to);
                    }
                }
            }

            return to;
        }

        private void PushTrianglsToListInArea(Rect area, List<NavTriangle> to)
        {
            if (_triangles == null)
            {
                return;
            }
            
            int len = _triangles.Count;
            for (int i = 0; i < len; i++)
            {
                var t = _triangles[i];
                if (t.rect.Overlaps(area))
                {
                    to.Add(t);
                }
            }
        }

        /// <summary>
        /// Checks this node's own triangles before its children, because straddling triangles live
        /// on upper nodes. Point containment is inclusive, so a point on a cell border can be found
        /// through either neighboring cell, trying lower child indexes first.
        /// </summary>
        public NavTriangle GetTriangleUnderPoint(Vector3 point)
        {
            if (ContainsPoint(point))
            {
                var t = GetTriangle(point);
                if (t != null)
                {
                    return t;
                }

                if (_nodes != null)
                {
                    foreach (var child in _nodes)
                    {
                        t = child.GetTriangleUnderPoint(point);
                        if (t != null)
                        {
                            return t;
                        }
                    }
                }
            }

            return null;
        }

        private NavTriangle GetTriangle(Vector3 point)
        {
            if (_triangles != null)
            {
                foreach (NavTriangle tri in _triangles)
                {
                    if (tri.Contains(point))
                    {
                        return tri;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Builds children as a side effect. Returns the deepest cell, down to maxLevel, that fully
        /// contains the area, or null when this node does not contain it.
        /// </summary>
        public NavQTreeNode GetQuadByArea(Rect area)
        {
            if (level < maxLevel)
            {
                BuildChildren();
                foreach (var child in _nodes)
                {
                    if (child.ContainsRect(area))
                    {
                        return child.GetQuadByArea(area);
                    }
                }
            }

            return ContainsRect(area) ? this : null;
        }

        /// <summary>
        /// Only the leaf under the point and its ancestors are searched, not neighboring cells. A
        /// passable triangle containing the point is returned at once, since FindNearestEdgeTo
        /// gives null for contained points. Otherwise the triangle with the smallest edge distance
        /// wins, or null is returned if none is passable.
        /// </summary>
        public NavTriangle FindNeareastPassableTrianleToPoint(Vector3 point)
        {
            if (ContainsPoint(point))
            {
                var leaf = GetLeafUnderPoint(point);
                float minDistance = float.MaxValue;
                NavTriangle result = null;
                while (leaf != null)
                {
                    if (leaf._triangles != null)
                    {
                        foreach (NavTriangle tri in leaf._triangles)
                        {
                            if (tri.passable)
                            {
                                var ep = tri.FindNearestEdgeTo(point);
                                if (ep == null)
                                {
                                    return tri;
                                }
                                else if (ep.distance < minDistance)
                                {
                                    minDistance = ep.distance;
                                    result = tri;
                                }
                            }
                        }
                    }

                    leaf = leaf.parent;
                }

                return result;
            }

            return null;
        }

        /// <summary>
        /// A leaf is a node whose children were never built; on shared borders the lowest child
        /// index wins.
        /// </summary>
        public NavQTreeNode GetLeafUnderPoint(Vector3 point)
        {
            if (ContainsPoint(point))
            {
                if (_nodes == null)
                {
                    return this;
                }

                foreach (NavQTreeNode n in _nodes)
                {
                    var ret = n.GetLeafUnderPoint(point);
                    if (ret != null)
                    {
                        return ret;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Bounding rect of the points in XZ, with z used as the rect's y; an empty array leaves
        /// infinite min and max values.
        /// </summary>
        public void CaculateBoundary(Vector3[] points, out Rect rect)
        {
            float minx = float.PositiveInfinity;
            float miny = float.PositiveInfinity;
            float maxx = float.NegativeInfinity;
            float maxy = float.NegativeInfinity;
            foreach (var v in points)
            {
                minx = minx > v.x ? v.x : minx;
                miny = miny > v.z ? v.z : miny;
                maxx = maxx < v.x ? v.x : maxx;
                maxy = maxy < v.z ? v.z : maxy;
            }

            rect = new Rect(minx, miny, maxx - minx, maxy - miny);
        }

        /// <summary>
        /// The index is checked against numTriangles, which counts only the triangles stored on
        /// this node.
        /// </summary>
        public NavTriangle GetTriangeAt(int triangleIndex)
        {
            if (triangleIndex >= 0 && triangleIndex < numTriangles)
            {
                return _triangles[triangleIndex];
            }

            return null;
        }

        /// <summary>
        /// Inclusive on every side, so a rect that shares a border with the cell still counts as
        /// inside.
        /// </summary>
        public bool ContainsRect(Rect r)
        {
            return (r.x >= x) && (r.xMax <= right) && (r.y >= y) && (r.yMax <= bottom);
        }

        /// <summary>
        /// Uses strict comparisons, so rects that only share an edge do not intersect.
        /// </summary>
        public bool Intersects(Rect r)
        {
            var maxleft = r.x > x ? r.x : x;
            var mintop = r.y > y ? r.y : y;
            var minright = r.xMax < right ? r.xMax : right;
            var minbo = r.yMax < bottom ? r.yMax : bottom;

            return (maxleft < minright && mintop < minbo);
        }

        public bool ContainsPoint(Vector3 point)
        {
            return (x <= point.x) && (right >= point.x) && (y <= point.z) && (bottom >= point.z);
        }

        public void SetTo(float tx = 0.0f, float ty = 0.0f, float w = 0.0f, float h = 0.0f)
        {
            this.x = tx;
            this.y = ty;
            this.width = w;
            this.height = h;
            this.right = this.x + w;
            this.bottom = this.y + h;
        }

        /// <summary>
        /// Quadrant order: index % 2 picks the column and index / 2 the row. For a 100 by 100 cell
        /// at (0,0), child 0 starts at (0,0), 1 at (50,0), 2 at (0,50) and 3 at (50,50), each 50 by
        /// 50. Does nothing if children already exist.
        /// </summary>
        private void BuildChildren()
        {
            if (_nodes == null)
            {
                _nodes = new NavQTreeNode[4];
                for (int i = 0; i < 4; i++)
                {
                    var node = new NavQTreeNode
                    {
                        maxLevel = this.maxLevel,
                        level = this.level + 1,
                        index = i,
                    };

                    node.SetTo(x + ((i % 2) * width * 0.5f), y + Mathf.Floor(i / 2f) * height * 0.5f, width * 0.5f,
                        height * 0.5f);
                    node.parent = this;
                    _nodes[i] = node;
                }
            }
        }

        /// <summary>
        /// Once children exist, indexes outside 0 to 3 throw; without autoBuildChildren, an unsplit
        /// node returns null.
        /// </summary>
        public NavQTreeNode GetChildAt(int childIndex, bool autoBuildChildren = false)
        {
            if (autoBuildChildren)
            {
                BuildChildren();
            }

            if (_nodes != null)
            {
                return _nodes[childIndex];
            }

            return null;
        }

        /// <summary>
        /// Releases the pooled lists through the whole subtree. Child nodes are kept, and the
        /// triangles' qNode references are not cleared here.
        /// </summary>
        public void Dispose()
        {
            if (_triangles != null)
            {
                ListPool<NavTriangle>.Release(_triangles);
                _triangles = null;
            }

            if (_nodes != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    _nodes[i].Dispose();
                }
            }
        }

        /// <summary>
        /// Path from this node up to the root as {level:index} pairs, e.g. "{2:3}{1:0}{0:0}" for
        /// child 3 of child 0 of the root.
        /// </summary>
        public override string ToString()
        {
            NavQTreeNode n = this;
            string log = "";
            while (n != null)
            {
                log += "{" + n.level.ToString() + ":" + n.index.ToString() + "}";
                n = n.parent;
            }

            return log;
        }
    }
}
