/*
 * Builds a ShapeSegment from this transform's position and forward vector plus the length and
 * thickness, then asks the shield's shape whether it hits that segment.
 */
using UnityEngine;
using pure.utils.mathTools;

namespace mono.test.shape {
    public class TestShapeSegment : TestShapeBase {
        public float length = 0.5f;

        public float thinkness = 0.2f;

        public override bool Hit( TestShield shild ) {
            return shild.GetShape().Hit( get_shape() );
        }


        /// <summary>
        /// Uses the full 3D forward vector, so pitch as well as yaw affects the segment.
        /// </summary>
        ShapeSegment get_shape() {
            return new ShapeSegment() {
                position = transform.position,
                forward = transform.forward,
                length = length,
                thickness = thinkness,
            };
        }
    }
}
