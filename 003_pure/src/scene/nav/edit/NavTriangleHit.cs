/*
 * Describes a hit result: the point that was hit, the mesh, and the triangle that was struck.
 */
using UnityEngine;

namespace pure.scene.nav.edit {
    public struct NavTriangleHit {
        public Vector3 point;
        public NavGeometry mesh;
        public NavTriangle triangle;
    }
}
