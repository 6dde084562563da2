/*
 * Holds how a path search reaches a neighbouring triangle: as a plain neighbour, or through a jump
 * with an id, end points and a direction.
 */
using pure.physic;
using UnityEngine;
namespace pure.scene.nav.solver
{
    public class NavNeighbor
    {
        public NeighborType type;
        public int jumpId = -1;
        public Vector3 jumpStar = Vector3.zero;
        public Vector3 jumpEnd = Vector3.zero;
        public NavJumpDir dir;

        /// <summary>
        /// Leaves jumpStar and jumpEnd unchanged.
        /// </summary>
        public void Reset()
        {
            jumpId = -1;
            type = NeighborType.Neighbor;
            dir = NavJumpDir.Order;
        }
    }
}
