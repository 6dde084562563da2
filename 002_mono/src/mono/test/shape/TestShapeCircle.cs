/*
 * Builds a ShapeCircle from this transform's position and the radius, then asks the shield's shape
 * whether it hits that circle.
 */
using UnityEngine;
using pure.utils.mathTools;

namespace mono.test.shape {
    public class TestShapeCircle : TestShapeBase {
        public float radius;

        public override bool Hit( TestShield shild ) {
            return shild.GetShape().Hit( get_shape() );
        }

        /// <summary>
        /// Built fresh on each call, so it reflects the transform's current position.
        /// </summary>
        ShapeCircle get_shape() {
            return new ShapeCircle() {
                position = transform.position,
                radius = radius,
            };
        }
    }
}
