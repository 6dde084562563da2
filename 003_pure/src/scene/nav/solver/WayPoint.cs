using pure.scene.nav.edit;
using UnityEngine;

namespace pure.scene.nav.solver
{
    /// <summary>
    /// A corner of a funnelled path: the point and the path node (triangle) it was found in.
    /// </summary>
    public class WayPoint
    {
        public readonly NavNode node;
        public readonly NavVertex vertex;

        public WayPoint(NavNode node, NavVertex vertex)
        {
            this.node = node;
            this.vertex = vertex;
        }

        public Vector3 ToVec() => vertex.ToVec();

        /// <summary>
        /// The point with, in w, the jump its node starts (-1 for none).
        /// </summary>
        public Vector4 ToVector4()
        {
            return new Vector4(vertex.x, vertex.y, vertex.z, node != null ? node.jumpId : -1);
        }
    }
}
