/*
 * Scales its own transform uniformly according to how far target sits above it. The scale is
 * clamped to scalar.x below range.x and to scalar.y above range.y, and interpolated linearly in
 * between.
 */
namespace game.mono.isometric {
    using pure.refactor;
    using pure.utils;
    using UnityEngine;

    public abstract class IsonContentScalar_Dll : MonoBehaviour {
        public Transform target;
        private Transform _me;

        public Vector2 range = new Vector2(20f, 50);
        public Vector2 scalar = new Vector2(1f, 0.5f);

        protected void Update() {
            if (target) {
                if (!_me) {
                    _me = transform;
                }

                float diff = target.position.y - _me.position.y;
                float value;
                if (diff < range.x) {
                    value = scalar.x;
                }
                else if (diff > range.y) {
                    value = scalar.y;
                }
                else {
                    // Example with the defaults: a height difference of 35 gives f = (35-20)/30 =
                    // 0.5, so the scale is Lerp(1, 0.5, 0.5) = 0.75.
                    var f = (diff - range.x) / (range.y - range.x);
                    value = Mathf.Lerp(scalar.x, scalar.y, f);
                }

                _me.localScale = Vector3.one * value;
            }
        }
    }
}
