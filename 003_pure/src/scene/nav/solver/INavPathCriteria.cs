/*
 * Sets the search rules for one path query. It fixes the start and destination points and their
 * triangles on a mesh. It supplies neighbor classification, step cost, heuristic and neighbor
 * lists to its builder. GetNeighbors fills the list it is given or takes null, and ResetDestiny
 * moves the target to a new triangle and position.
 */
using System.Collections.Generic;
using pure.scene.nav.edit;
using UnityEngine;

namespace pure.scene.nav.solver {
    public interface INavPathCriteria {
        Vector3 start { get; }
        Vector3 destiny { get; }
        
        NavTriangle startTriangle { get; }
        NavTriangle destinyTriangle { get; }
        
        NavGeometry mesh { get; }
        INavPathBuilder builder { get; }

        NavNeighbor GetNeighborType(NavNode from, NavNode to, NavNeighbor result);
        float CaculateCost(NavNode from, NavNode to);
        float GetHeuristic(NavNode node);
        List<NavTriangle> GetNeighbors(NavNode node, List<NavTriangle> to = null);
        void ResetDestiny(NavTriangle tri, Vector3 position);
    }
}
