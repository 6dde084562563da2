using UnityEngine;

namespace pure.scene.dnbone {
    /// <summary>
    /// Sphere or capsule collider for flex bones. The capsule's height runs along axis; a height of
    /// at most twice the radius gives a sphere. Radius and height scale with the object's x scale.
    /// </summary>
    public abstract class FlexCollideBone_Dll : FlexCollideCore {
        [Tooltip("The radius of the sphere or capsule.")]
        public float radius = 0.5f;

        [Tooltip("The height of the capsule.")]
        public float height = 0;

        public override void Collide(ref Vector3 particlePosition, float particleRadius) {
            var scale = Mathf.Abs(transform.lossyScale.x);
            var r = radius * scale;
            var half = height * 0.5f - radius;
            var c = transform.TransformPoint(center);

            // The nearest point of the collider's core (a point or a segment) to the particle.
            var core = c;
            if (half > 0) {
                var dir = Vector3.zero;
                switch (axis) {
                    case enumerators.Axis.X:
                        dir.x = half;
                        break;
                    case enumerators.Axis.Y:
                        dir.y = half;
                        break;
                    default:
                        dir.z = half;
                        break;
                }
                var a = transform.TransformPoint(center - dir);
                var b = transform.TransformPoint(center + dir);
                var ab = b - a;
                var t = Vector3.Dot(particlePosition - a, ab) / ab.sqrMagnitude;
                core = a + ab * Mathf.Clamp01(t);
            }

            var d = particlePosition - core;
            var len = d.magnitude;
            switch (bound) {
                // Outside keeps the particle's sphere out of the collider, Inside keeps it within.
                case Bound.Outside: {
                    var min = r + particleRadius;
                    if (len < min && len > 0) {
                        particlePosition = core + d * (min / len);
                    }
                }
                    break;
                default: {
                    var max = r - particleRadius;
                    if (len > max && len > 0) {
                        particlePosition = core + d * (Mathf.Max(max, 0) / len);
                    }
                }
                    break;
            }
        }
    }
}
