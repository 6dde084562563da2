/*
 * Builds a ShapeSector from this transform's position and yaw plus the radius and degree, then
 * asks the shield's shape whether it hits that sector.
 */
using UnityEngine;
using pure.utils.mathTools;

namespace mono.test.shape {
    public class TestShapeSector : TestShapeBase {
        public float radius = 0.5f;

        public float degree = 180f;

        public override bool Hit( TestShield shild ) {
            return shild.GetShape().Hit( get_shape() );
        }

        /// <summary>
        /// orient takes eulerAngles.y in degrees, so only rotation about the Y axis turns the
        /// sector.
        /// </summary>
        ShapeSector get_shape() {
            return new ShapeSector() {
                position = transform.position,
                radius = radius,
                angle = degree,
                orient = transform.rotation.eulerAngles.y,
            };
        }
    }
}
