/*
 * Search node for one triangle, holding a parent link, scores (HeapSet orders by totalScore) and
 * jump data copied from a NavNeighbor.
 */
using pure.scene.nav.edit;
using pure.physic;
using UnityEngine;
namespace pure.scene.nav.solver
{
    public class NavNode
    {
        public NavTriangle triangle;//当前三角形对象
        public NavNode parent;//寻路的父节点对象
        public float totalScore;
        public float g;
        public float cost;
        public float heuristic;
        public NeighborType neighborType;
        public int jumpId = -1;
        public Vector3 jumpStar;
        public Vector3 jumpEnd;
        public NavJumpDir dir;

        public NavNode(NavTriangle tri)
        {
            this.triangle = tri;
        }

        /// <summary>
        /// A plain neighbour only resets jumpId to -1 and leaves jumpStar, jumpEnd and dir from
        /// before. Any other type copies all four jump fields.
        /// </summary>
        public void CopyFromNeighborType(NavNeighbor n)
        {
            this.neighborType = n.type;
            if (neighborType == NeighborType.Neighbor)
            {
                this.jumpId = -1;
            }
            else
            {
                this.jumpId = n.jumpId;
                this.jumpEnd = n.jumpEnd;
                this.jumpStar = n.jumpStar;
                this.dir = n.dir;
            }
        }
    }
}
