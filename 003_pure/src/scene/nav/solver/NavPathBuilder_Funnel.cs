/*
 * Turns the chain of navigation nodes found by the path search into corner points using a funnel
 * (string-pulling) walk. Where two nodes are linked by a jump rather than a shared edge, it
 * inserts the points of that jump path. The node setter takes the final node of the chain. Start
 * then reads start and destination from criteria and fills the pooled _points list by calling
 * GetNextWayPoint repeatedly. GetPath groups those points into NavPath segments by jump id and
 * releases both pooled lists, so Start must run before it, and later GetPath calls only return the
 * cached array.
 */
using pure.scene.nav.edit;
using pure.physic;
using pure.utils.memory;
using pure.utils.mathTools;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace pure.scene.nav.solver
{
    public class NavPathBuilder_Funnel : INavPathBuilder
    {
        /// <summary>
        /// One entry of the point list. jumpId -1 marks ordinary walking, and any other value ties
        /// the point to that jump path. anim carries the jump point's forward or backward data.
        /// </summary>
        struct Position {
            private float _x;
            private float _y;
            private float _z;
            public int jumpId;
            public JumpSet anim;
            public Position(Vector3 vec, int jump = -1)
            {
                _x = vec.x;
                _y = vec.y;
                _z = vec.z;
                jumpId = jump;
                anim = null;
            }

            public Position(Vector3 vec, int jump, JumpSet a)
            {
                _x = vec.x;
                _y = vec.y;
                _z = vec.z;
                jumpId = jump;
                anim = a;
            }

            /// <summary>
            /// The three-argument Vector4 constructor leaves w at 0.
            /// </summary>
            public Vector4 ToVec()
            {
                return new Vector4(_x,_y,_z);
            }
        }
        private List<NavNode> _nodeList;
        private List<Position> _points;

        private NavEdge _lineA, _lineB;
        private NavVertex _testA, _testB;
        private NavVertex _eye;

        private NavNode _startNode;
        private int _currIndex;
        private NavNode _currNode;
        public INavPathCriteria criteria { get; set; }

        public float radius { get; set; }
        private Vector2 _helpV0;
        private Vector2 _helpV1;
        private Vector4 _start;
        private Vector4 _end;
        private NavPath[] _path;
        private int _numNodes;

        /// <summary>
        /// Walks the parent links from the given node and reverses them, so index 0 holds the start
        /// triangle's node and the last index holds the node passed in.
        /// </summary>
        public NavNode node
        {
            set
            {
                _nodeList = ListPool<NavNode>.Get();
                while (value != null)
                {
                    _nodeList.Add(value);
                    value = value.parent;
                }

                _nodeList.Reverse();
                _numNodes = _nodeList.Count;
            }
        }
        public NavPathBuilder_Funnel()
        {
            _helpV0 = Vector3.zero;
            _helpV1 = Vector3.zero;
        }
        
        /// <summary>
        /// Consecutive points with the same jumpId share one NavPath, so the ids -1, -1, 5, 5, -1
        /// yield three paths.
        /// </summary>
        public NavPath[] GetPath()
        {
            if (_path == null)
            {
                using (var rl = new RecycleListVO<NavPath>())
                {
                    var list = rl.list;
                    NavPath curr = null;
                    var count = _points.Count;
                    for (var i = 0; i < count; i++)
                    {
                        var p = _points[i];
                        if (curr == null || curr.jumpId != p.jumpId)
                        {
                            curr = add_path(p.jumpId, list);

                        }
                        curr.AddPoint(p.ToVec());
                    }

                    _path = list.ToArray();
                }
            }

            // The pooled lists go back to the pool here, so a later call cannot rebuild the path
            // and simply returns _path.
            if (_points != null)
            {
                ListPool<Position>.Release(_points);
                _points = null;
            }

            if (_nodeList != null)
            {
                ListPool<NavNode>.Release(_nodeList);
                _nodeList = null;
            }
            return _path;
        }

        private static NavPath add_path(int jump, ICollection<NavPath> to)
        {
            var path = new NavPath() { jumpId = jump };
            to.Add(path);
            return path;
        }
        public void Start()
        {
            // A radius of zero or less is raised to 0.001 so that corner offsets still move the
            // path off the mesh corners.
            if (radius <= 0)
            {
                radius = 0.001f;
            }
            _start = criteria.start;
            _end = criteria.destiny;
            _start.w = -1;
            _end.w = -1;
            _points = ListPool<Position>.Get();
            
            // A single node means start and destination share a triangle. The path is then one
            // straight segment, or one point when both coincide.
            if (_numNodes == 1)
            {
                //if start and end in the same triangle
                if(_start == _end)
                    _points.Add(new Position(_start));
                else
                {
                    _points.Add(new Position(_start));
                    _points.Add(new Position(_end));
                }
            }
            else
            {
                NavNeighbor type = new NavNeighbor();
                criteria.GetNeighborType(_nodeList[0], _nodeList[1],type);
                _points.Add(new Position(_start));
             
                var node = _nodeList[0];
                // When the first two nodes are joined by a jump, walking resumes from the jump's
                // landing point in the second node. The jump start is skipped if it matches the
                // start on x and z. Marking that node as a plain neighbour keeps GetNextWayPoint
                // from adding the same jump again.
                if (type.type == NeighborType.Jump)
                {
                    if(!isSame(_start,type.jumpStar))
                        _points.Add(new Position(type.jumpStar));
                    AddJumpPath(type);
                    _start = type.jumpEnd;
                    node = _nodeList[1];
                    node.neighborType = NeighborType.Neighbor;
                }
                _lineA = new NavEdge();
                _lineB = new NavEdge();
                var point = new WayPoint(node, new NavVertex(_start));
                var count = 0;
                while (!IsEnd(point))
                {
                    // Caps the walk at 100 waypoints, so a funnel that never reaches the end still
                    // stops.
                    if (count++ >= 100)
                    {
                        break;
                    }
                    point = GetNextWayPoint(point);
                    var v = point.ToVector4();
                    // The waypoint's w component is read as its jump id.
                    _points.Add(new Position(v, (int)v.w));
                }
                
            }
        }

        /// <summary>
        /// Appends every point of the jump path with its id, in stored order with forward data or
        /// in reverse with backward data. It then repeats the last visited point with jump id -1,
        /// so GetPath starts a new walking segment there. An unknown jump id adds nothing.
        /// </summary>
        private void AddJumpPath(NavNeighbor data)
        {
            var path = criteria.mesh.jumpManager.GetPathById(data.jumpId);
            if (path == null)
            {
                return;
            }
            var count = path.numNodes;
            if (data.dir == NavJumpDir.Order)
            {
                JumpPoint point = null;
                for (var i = 0; i < count; i++)
                {
                    point = path.GetNodeAt(i);
                    _points.Add(new Position(point.ToVec(), data.jumpId, point.forward));
                }

                if (point != null)
                {
                    _points.Add(new Position(point.ToVec()));
                }
            }
            else
            {
                JumpPoint point = null;
                for (var i = count-1; i>=0; i--)
                {
                    point = path.GetNodeAt(i);
                    _points.Add(new Position(point.ToVec(), data.jumpId, point.backward));
                }

                if (point != null)
                {
                    _points.Add(new Position(point.ToVec()));
                }
            }
        }
        
        /// <summary>
        /// Runs one funnel pass from the eye at point's vertex and returns the next corner. Both
        /// funnel sides start at the portal shared with the following node, and each later portal
        /// is then tested. A side point that crosses the opposite side ends the pass at that
        /// opposite corner, pushed sideways by radius. A side point inside the funnel narrows that
        /// side and moves _startNode to the current node. If no side crosses, the destination is
        /// returned.
        /// </summary>
        private WayPoint GetNextWayPoint(WayPoint point)
        {
            _eye = point.vertex;
            _startNode = point.node;
            
            _currIndex = _nodeList.IndexOf(_startNode) + 1;
            _currNode = _currIndex >= _nodeList.Count ? null : _nodeList[_currIndex];
            
            // The eye is already in the last node, so the next corner is the destination itself.
            if (_currNode == null)
            {
                return new WayPoint(_nodeList[_numNodes - 1], new NavVertex(_end));
            }

            _lineA.start = _eye;
            _lineB.start = _eye;
            switch (_currNode.neighborType)
            {
                 case NeighborType.Neighbor:
                     _lineA.end = GetVerticsToTriangle(_startNode.triangle, _currNode.triangle, true);
                     _lineB.end = GetVerticsToTriangle(_startNode.triangle, _currNode.triangle, false);
                     break;
                 // A jump portal collapses to the single landing point.
                 case NeighborType.Jump:
                     _lineA.end = new NavVertex(_currNode.jumpEnd);
                     _lineB.end = new NavVertex(_currNode.jumpEnd);
                     break;
            }



            var pointA = _lineA.end;
            var pointB = _lineB.end;

            NavNode nextNode = null;
            for (var i = _currIndex; i < _numNodes; i++)
            {
                _currNode = _nodeList[i];
                // For the last node the portal is the destination point itself, so the funnel aims
                // straight at it.
                if (i == _numNodes - 1)
                {
                    _testA = new NavVertex(_end.x,_end.y,_end.z);
                    _testB = new NavVertex(_end.x,_end.y,_end.z);
                }
                else
                {
                    nextNode = _nodeList[i + 1];
                    _testA = GetVerticsToTriangle(_currNode.triangle, nextNode.triangle, true);
                    _testB = GetVerticsToTriangle(_currNode.triangle, nextNode.triangle, false);
                }

                // A jump ahead ends the pass. The walk heads for the jump start, via a
                // radius-offset corner when the jump start lies outside the funnel. The jump's
                // points are then added, and the next pass begins from the landing point in
                // nextNode.
                if (nextNode != null && nextNode.neighborType == NeighborType.Jump)
                {
                    _testA = new NavVertex(nextNode.jumpStar);
                    _testB = new NavVertex(nextNode.jumpStar);
                    
                    Vector3 offset;
                    if (IsRight(_testA, _lineB))
                    {
                        offset = CalculateOffset(pointB, _eye.ToVec(), true,radius).ToVec();
                        _points.Add(new Position(offset));
                    }
                    else if (IsLeft(_testB, _lineA))
                    {
                        offset = CalculateOffset(pointA, _eye.ToVec(), false,radius).ToVec();
                    }
                    else
                    {
                        offset = _eye.ToVec();
                    }

                    if(!isSame(offset,nextNode.jumpStar))
                    {
                        _points.Add(new Position(offset));
                        _points.Add(new Position(nextNode.jumpStar));
                    }

                    var jumpType = new NavNeighbor()
                    {
                        dir = nextNode.dir,
                        jumpStar = nextNode.jumpStar,
                        jumpEnd = nextNode.jumpEnd,
                        jumpId = nextNode.jumpId
                    };
                    AddJumpPath(jumpType);
                    // Clearing the jump type stops the next pass from adding this jump again.
                    nextNode.neighborType = NeighborType.Neighbor;
                    return new WayPoint(nextNode, new NavVertex(nextNode.jumpEnd));
                }
                if (!IsSame(_testA, pointA))
                {
                    if (IsRight(_testA, _lineB))
                    {
                        return new WayPoint(_startNode, CalculateOffset(pointB, _eye.ToVec(),true,radius));
                    }

                    if (!IsLeft(_testA, _lineA))
                    {
                        pointA = _testA;
                        _startNode = _currNode;
                        _lineA.end = pointA;
                    }
                }

                if (!IsSame(_testB, pointB))
                {
                    if (IsLeft(_testB, _lineA))
                    {
                        return new WayPoint(_startNode, CalculateOffset(pointA, _eye.ToVec(),false,radius));
                    }

                    if (!IsRight(_testB, _lineB))
                    {
                        pointB = _testB;
                        _startNode = _currNode;
                        _lineB.end = pointB;
                    }
                }
            }
            
            return new WayPoint(_nodeList[_numNodes-1], new NavVertex(_end));
        }

        private bool IsEnd(WayPoint p)
        {
            return p.vertex.x.Equals(_end.x) && p.vertex.z.Equals(_end.z);
        }
        /// <summary>
        /// IsRight and IsLeft compare v with edge on the x/z plane only, using VectorMath.Sign.
        /// IsRight needs 1 and IsLeft needs -1, so any other result counts as neither side.
        /// </summary>
        private bool IsRight(NavVertex v, NavEdge edge)
        {
            _helpV0.Set(v.x - edge.start.x,v.z - edge.start.z);
            _helpV1.Set(edge.end.x - edge.start.x,edge.end.z - edge.start.z);
            return VectorMath.Sign(_helpV0, _helpV1) == 1;
        }
        private bool IsLeft(NavVertex v, NavEdge edge)
        {
            _helpV0.Set(v.x - edge.start.x,v.z - edge.start.z);
            _helpV1.Set(edge.end.x - edge.start.x,edge.end.z - edge.start.z);
            return VectorMath.Sign(_helpV0, _helpV1) == -1;
        }
        /// <summary>
        /// Finds the edge of from whose other triangle is to, with edges ordered A-B, B-C, C-A.
        /// Returns that edge's first vertex when pickLeft is set and its second otherwise, or null
        /// when the triangles share no edge.
        /// </summary>
        private static NavVertex GetVerticsToTriangle(NavTriangle from, NavTriangle to, bool pickLeft)
        {
            NavVertex a = null, b = null;

            for (var i = 0; i < 3; i++)
            {
                var edge = from.edges[i];
                if (edge == null || edge.GetOtherTriangle(from) != to)
                {
                    continue;
                }
                switch (i)
                {
                    case 0:
                        a = from.vertexA;
                        b = from.vertexB;
                        break;
                    case 1:
                        a = from.vertexB;
                        b = from.vertexC;
                        break;
                    case 2:
                        a = from.vertexC;
                        b = from.vertexA;
                        break;
                }
            }
        
            if (a != null && b != null)
            {
                return pickLeft ? a : b;
            }

            return null;
        }
        
        /// <summary>
        /// Vertices match by reference, or by all three coordinates lying within epsilon together
        /// with equal ids.
        /// </summary>
        private static bool IsSame(NavVertex a, NavVertex b, float epsilon = 0.001f)
        {
            if (a == b)
            {
                return true;
            }
            return Mathf.Abs(a.x - b.x) < epsilon
                   && Mathf.Abs(a.y - b.y) < epsilon
                   && Mathf.Abs(a.z - b.z) < epsilon && a.id == b.id;
        }

        /// <summary>
        /// Compares only x and z, so points at different heights above the same spot count as the
        /// same.
        /// </summary>
        private static bool isSame(Vector3 a, Vector3 b, float eplson = 0.001f)
        {
            return Mathf.Abs(a.x - b.x) < eplson && Math.Abs(a.z - b.z)<eplson;
        }
        /// <summary>
        /// Moves a toward b by offset: a at the origin, b at (1, 0, 0) and offset 0.2 give (0.2, 0,
        /// 0) with id a.id + 10000. a itself is returned when offset is 0 or the points are less
        /// than twice offset apart.
        /// </summary>
        private static NavVertex OffsetVect(NavVertex a, NavVertex b, float offset)
        {
            var va = a.ToVec();
            var vec = b.ToVec() - va;
            var distance = vec.magnitude;
            vec.Normalize();
            vec.Scale(new Vector3(offset, offset, offset));
            vec += va;
        
        
            if (offset.Equals(0) || distance < offset * 2)
            {
                return a;
            }
        
            return new NavVertex(vec) { id = a.id + 10000 };
        }

        /// <summary>
        /// Pushes corner a sideways from the eye's line of sight by offset. The direction a - eye
        /// becomes (z, y, -x), and x and z are negated when tureLeft is set. For a - eye = (1, 0,
        /// 0) and offset 0.5, the result is a + (0, 0, -0.5), or a + (0, 0, 0.5) with tureLeft. The
        /// new vertex keeps a's id.
        /// </summary>
        private static NavVertex CalculateOffset(NavVertex a, Vector3 eye, bool tureLeft, float offset)
        {
            var va = a.ToVec();
            var vec = va - eye;
            vec = new Vector3(vec.z,vec.y,-vec.x);
            if (tureLeft)
            {
                vec.x = -vec.x;
                vec.z = -vec.z;
            }
            vec = vec.normalized * offset;
            return new NavVertex(vec + va){id = a.id};
        }
    }
}
