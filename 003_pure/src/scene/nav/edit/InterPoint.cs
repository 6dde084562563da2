/*
 * Result record that pairs a nearest or hit point with its edge, triangle and distance.
 */
using UnityEngine;

// ------------------ InterPoint ------------------

namespace pure.scene.nav.edit
{
    public class InterPoint
    {
        public NavEdge edge;
        public NavTriangle triangle;
        public float distance;
        public Vector3 point;
    }
}
