/*
 * Plane collider that moves a particle back onto the allowed side of a plane through the
 * transformed center, with the plane's normal taken from the chosen local axis.
 */
using UnityEngine;

namespace pure.scene.dnbone {
    public abstract class FlexCollidePlane_Dll : FlexCollideCore {
        public override void Collide(ref Vector3 particlePosition, float particleRadius) {
            // Stays Vector3.up if axis is none of X, Y or Z.
            var ax = Vector3.up;

            switch (axis) {
                case enumerators.Axis.X:
                    ax = transform.right;
                    break;
                case enumerators.Axis.Y:
                    ax = transform.up;
                    break;
                case enumerators.Axis.Z:
                    ax = transform.forward;
                    break;
            }

            var p = transform.TransformPoint(center);
            var plane = new Plane(ax, p);

            // This is the signed distance along the normal, and subtracting the normal times that
            // distance puts the particle on the plane. For example, dis -0.2 moves it 0.2 along
            // ax. The particle radius is not used.
            var dis = plane.GetDistanceToPoint(particlePosition);
            switch (bound) {
                case Bound.Outside: {
                    if (dis < 0) {
                        particlePosition -= ax * dis;
                    }
                }
                    break;
                // Inside keeps particles on the negative side of the normal.
                default: {
                    if (dis > 0) {
                        particlePosition -= ax * dis;
                    }
                }
                    break;
            }
        }
    }
}
