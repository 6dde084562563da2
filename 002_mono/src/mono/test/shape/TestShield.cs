/*
 * Each frame, asks the target shape whether it hits this shield and logs the result. GetShape
 * builds the shield from this transform's yaw and position plus width and distance.
 */
using UnityEngine;
using pure.utils.mathTools;

namespace mono.test.shape {
    public class TestShield : MonoBehaviour {
        public TestShapeBase target;

        public float width = 1f;

        public float distance = 1f;

        public void Update() {
            // With no target assigned, nothing is tested or logged.
            if ( !target ) {
                return;
            }

            var hit = target.Hit( this );

            Debug.Log( $"hit: {hit}" );

        }

        /// <summary>
        /// orient uses only eulerAngles.y, so only rotation about the Y axis turns the shield.
        /// </summary>
        public ShapeShield GetShape() {
            return new ShapeShield() {
                orient = transform.rotation.eulerAngles.y,
                position = transform.position,
                width = width,
                distance = distance,
            };
        }
    }
}
