/*
 * A pooled label that shows while the public active flag is set. On each rebuild it plays the
 * prefab's Animation once, or waits three seconds if there is none, then clears active to hide
 * itself. The play coroutine is advanced by hand, one step per OnUpdate.
 */
using pure.utils.animation;
using pure.utils.memory;
using pure.utils.task;
using System.Collections;
using UnityEngine;

namespace game.ai.entity {
    public class AuxLabel_EnterAttack : LabelBase {
        protected override bool shouldRender {
            get {
                return base.shouldRender && active;
            }
        }
        public AuxLabel_EnterAttack(GameObject prefab) {
            _prefab = prefab;
        }
        protected override void OnDraw() {
            if (IsInvalidate(InvalidateType.Data)) {
                draw_style();
            }
        }
        /// <summary>
        /// The old instance goes back to the pool, but transform is reassigned only when the prefab
        /// exists.
        /// </summary>
        private void draw_style() {
            if (transform) {
                GameObjectPool.Back(transform.gameObject);
            }
            if (_prefab) {
                var go = GameObjectPool.Get(_prefab, LifeMode.SceneLife);
                transform = go.GetComponent<RectTransform>();
                go.SetActive(true);
                go.name = "label_" + entity.name;
                // Replacing _runner drops any animation still in progress from an earlier rebuild.
                _runner = play_anim(go);
            }
        }

        private IEnumerator play_anim(GameObject go) {
            var animation = go.GetComponent<Animation>();
            if (animation) {
                var runner = animation.PlayProcess(PlayMode.StopAll);
                while (runner.MoveNext()) yield return null;
                active = false;
            }
            else {
                // Example: started at 12.0 unscaled seconds, the label ends on the first step
                // after 15.0.
                var start = Time.unscaledTime;
                while (true) {
                    if (Time.unscaledTime - start > 3) break;
                    yield return null;
                }
                active = false;
            }
        }

        protected override void OnEnter() {
        }
        protected override void OnUpdate(double now) {
            // One coroutine step per update; a finished runner is cleared so it is not stepped
            // again.
            if (_runner != null && !_runner.MoveNext()) _runner = null;
        }
        protected override void OnExit() {
            active = false;
        }
        private readonly GameObject _prefab;
        private IEnumerator _runner;
        /// <summary>
        /// Set from outside to show the label; cleared by the coroutine and by OnExit.
        /// </summary>
        public bool active;
    }
}
