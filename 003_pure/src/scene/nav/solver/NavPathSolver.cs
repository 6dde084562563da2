/*
 * Runs an A*-style search over mesh triangles for one criteria object and hands the winning node
 * chain to the criteria's builder. _hashMap maps every triangle seen so far to its node. Each node
 * taken from the open list adds or re-parents its neighbours' nodes using the criteria's cost,
 * heuristic and neighbour-type answers. A failed search retargets to the seen triangle closest to
 * the destination and searches again. Caculate drops all references afterwards, so each solver
 * runs once.
 */
using pure.scene.nav.edit;
using System.Collections.Generic;
using pure.utils.debug;
using pure.utils.memory;

namespace pure.scene.nav.solver
{
    public class NavPathSolver
    {
        private HeapSet _openList;
    
        private NavTriangle _startTri;
        private NavTriangle _endTri;

        private INavPathCriteria _criteria;
        private NavNode _currNode;
        private readonly Dictionary<NavTriangle, NavNode> _hashMap = new Dictionary<NavTriangle, NavNode>();

        private int _maxPer;
        private bool _solved;
        private NavNode _startNode;

        private readonly List<NavTriangle> _helpList = new List<NavTriangle>();
        private NavNeighbor _neighborType;
        
        /// <summary>
        /// maxPer limits how many nodes one search may expand.
        /// </summary>
        public NavPathSolver(INavPathCriteria criteria, int maxPer = 1000)
        {
            _criteria = criteria;
            _startTri = _criteria.startTriangle;
            _endTri = _criteria.destinyTriangle;
            _maxPer = maxPer;
        }
        

        public void Caculate()
        {
            StartCalc();

            // The pooled list and heap are released only after the builder has received its node
            // chain.
            ListPool<NavTriangle>.Release(_helpList);
            if (_openList != null)
            {
                HeapSet.Release(_openList);
            }
            
            Dispose();
        }

        private void StartCalc()
        {
            // When a triangle is missing or both are the same, no search runs and the builder gets
            // a one-node chain.
            if (_startTri == null ||_endTri == null || _endTri == _startTri)
            {
                _criteria.builder.node = new NavNode(_startTri);
                _criteria.builder.Start();
                return;
            }
            if (_openList != null)
            {
                _openList.Reset();
            }
            else
            {
                _openList = HeapSet.Get();
            }
            
            _startNode = new NavNode(_startTri);
            _startNode.heuristic = _criteria.GetHeuristic(_startNode);
            _openList.Add(_startNode);
            _hashMap[_startTri] = _startNode;

            _neighborType = new NavNeighbor();
            CaculateNow();
        }

        private void CaculateNow()
        {
            _solved = false;
            int i = 0;
            while (!_solved)
            {
                // The limit is checked before counting, so with maxPer 1000 up to 1001 nodes are
                // expanded before the search gives up.
                if (i++ > _maxPer)
                {
                    GlobalLogger.Log("PathFinder:reachMax");
                    break;
                }

                if (_openList.isEmpy)
                {
                    GlobalLogger.Log("PathFinder:break without a solution ' cuase open list empty'");
                    
                    break;
                }

                _currNode = _openList.Shift();
                _hashMap[_currNode.triangle] = _currNode;
                
                // The search ends when the destination triangle comes off the open list, not when
                // it first appears as a neighbour.
                if (_currNode.triangle == _endTri)
                {
                    _solved = true;
                    break;
                }

                var list = _criteria.GetNeighbors(_currNode, _helpList);
                
                using (var e = list.GetEnumerator())
                {
                    while (e.MoveNext())
                    {
                        var tri = e.Current;
                        
                        if (tri == null)
                        {
                            continue;
                        }

                        // A triangle not yet in the map gets a node whose g is the parent's g plus
                        // the step cost, and whose total adds the heuristic.
                        if (!_hashMap.ContainsKey(tri))
                        {
                            var node = new NavNode(tri);
                            _hashMap[tri] = node;
                            node.cost = _criteria.CaculateCost(_currNode, node);
                            node.parent = _currNode;
                            node.heuristic = _criteria.GetHeuristic(node);
                            node.g = _currNode.g + node.cost;
                            node.totalScore = node.g + node.heuristic;

                            node.CopyFromNeighborType(_criteria.GetNeighborType(_currNode, node, _neighborType));
                            _openList.Add(node);
                        }
                        else
                        {
                            var node = _hashMap[tri];
                            // The map also holds expanded nodes, so any known node, except the
                            // current node's own parent, is re-parented when the route through the
                            // current node scores lower.
                            if (_currNode.parent == null || _currNode.parent.triangle != tri)
                            {
                                var cost = _criteria.CaculateCost(_currNode, node);
                                if (cost + _currNode.g + node.heuristic < node.totalScore)
                                {
                                    node.parent = _currNode;
                                    node.cost = cost;
                                    node.g = node.cost + _currNode.g;
                                    node.totalScore = node.g + node.heuristic;
                                    
                                    node.CopyFromNeighborType(_criteria.GetNeighborType(_currNode, node, _neighborType));
                                }
                            }
                        }
                    }
                }
                
            }

            if (_solved)
            {
                _criteria.builder.node = _currNode;
                _criteria.builder.Start();
            }
            else
            {
                // With no solution, the seen node with the smallest heuristic is chosen. Its
                // triangle becomes the new destination at the edge point nearest the old
                // destination, and the search restarts from an empty map.
                var h = float.PositiveInfinity;
                NavNode node = null;
                
                foreach (var keyPrjVo in _hashMap.Values)
                {
                   if (keyPrjVo.heuristic < h)
                   {
                        h = keyPrjVo.heuristic;
                        node = keyPrjVo;
                   }
                }

                if (node != null)
                {
                    var intersection = node.triangle.FindNearestEdgeTo(_criteria.destiny);
                    if (intersection != null)
                    {
                        _criteria.ResetDestiny(node.triangle, intersection.point);
                
                        _startTri = _criteria.startTriangle;
                        _endTri = _criteria.destinyTriangle;
                        _hashMap.Clear();
                        StartCalc();
                    }
                    else
                    {
                        // The goal lies inside this node's triangle, so its chain is the route.
                        _criteria.builder.node = node;
                        _criteria.builder.Start();
                    }
                }

            }
            
        }

        /// <summary>
        /// Drops all references so the solver holds nothing once Caculate returns.
        /// </summary>
        private void Dispose()
        {
            _openList = null;
            _startTri = null;
            _endTri = null;
            _criteria = null;
        }

        
    }
}
