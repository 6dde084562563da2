/*
 * Describes a 2D ray with a position, a direction and a radius, tied to a navigation triangle.
 */
using UnityEngine;

namespace pure.scene.nav.edit {
    public struct NavRay {
        public Vector2 pos;
        public Vector2 dir;
        public float radius;
        public NavTriangle tri;
    }
}
