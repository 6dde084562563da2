/*
 * Base collider for flexible bone particles. It holds an axis, a local-space center and whether
 * particles are kept outside or inside. The base Collide leaves the position unchanged.
 */
using pure.scene.enumerators;
using UnityEngine;

namespace pure.scene.dnbone {
    public abstract class FlexCollideCore : MonoBehaviour {
        public enum Bound {
            Outside,
            Inside
        }

        [Tooltip("The axis of the capsule's height.")]
        public Axis axis = Axis.Y;

        [Tooltip("The center of the sphere or capsule, in the object's local space.")]
        public Vector3 center = Vector3.zero;

        public Bound bound;

        public virtual void Collide(ref Vector3 particlePosition, float particleRadius) { }
    }
}
