/*
 * A pooled label that draws only when its prefab supplies a decoration whose ForceRender returns
 * true. Each data invalidation returns the previous instance to the pool and takes a fresh one
 * named after the entity.
 */
using pure.ui;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;
namespace game.ai.entity {
    public class AuxLabel_Any : LabelBase {
        /// <summary>
        /// Unlike the hp bar, there is no fallback condition: without a decoration, this label
        /// never renders.
        /// </summary>
        protected override bool shouldRender {
            get {
                if (!base.shouldRender) return false;
                if (_deco != null) {
                    // allow it to render when deco no data
                    if (_deco.ForceRender(this)) return true;
                }
                return false;
            }
        }
        
        /// <summary>
        /// The prefab must be non-null because GetComponent is called on it directly; the
        /// decoration is registered through Add.
        /// </summary>
        public AuxLabel_Any(GameObject prefab) {
            _prefab = prefab;
            var src = _prefab.GetComponent<ILabelDecoSource>();
            if (src != null) {
                _deco = src.GetDeco();
                Add(_deco);
            }
        }
        protected override void OnDraw() {
            if (IsInvalidate(InvalidateType.Data)) {
                draw_style();
            }
        }
        protected override void OnEnter() {
        }
        protected override void OnUpdate(double now) {
        }
        protected override void OnExit() {
        }
        /// <summary>
        /// Returning the old instance first means the label holds at most one instance; clearing
        /// transform leaves it null when the prefab is missing.
        /// </summary>
        private void draw_style() {
            if (transform) {
                GameObjectPool.Back(transform.gameObject);
                transform = null;
            }
            if (_prefab) {
                var go = GameObjectPool.Get(_prefab, LifeMode.SceneLife);
                transform = go.GetComponent<RectTransform>();
                go.name = "anybar_" + entity.name;
            }
        }
        private GameObject _prefab;
        private ILabelDeco _deco;
    }
}
