/*
 * A pooled hp bar label. It draws when its decoration forces rendering, and otherwise only while
 * the entity is in attack mode. Each data invalidation swaps in a fresh prefab instance named
 * after the entity.
 */
using game.mono.data;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;

namespace game.ai.entity {
    public sealed class AuxLabel_HpBar : LabelBase {
        protected override bool shouldRender {
            get {
                if (!base.shouldRender) return false;
                if (_deco != null) {
                    // allow it to render when deco no data
                    if (_deco.ForceRender(this)) return true;
                }
                // Without a decoration, or when the decoration does not force rendering, the bar
                // shows only in ActionMode.Attack.
                return entity.mode == ActionMode.Attack;
            }
        }
        
        public AuxLabel_HpBar(GameObject prefab) {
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
        /// <summary>
        /// The previous instance is returned first, and transform stays null if the prefab is
        /// missing.
        /// </summary>
        private void draw_style() {
            if (transform) {
                GameObjectPool.Back(transform.gameObject);
                transform = null;
            }
            if (_prefab) {
                var go = GameObjectPool.Get(_prefab, LifeMode.SceneLife);
                transform = go.GetComponent<RectTransform>();
                go.name = "hpbar_" + entity.name;
            }
        }
        protected override void OnEnter() {
        }
        protected override void OnUpdate(double now) {
        }
        protected override void OnExit() {
        }
        private GameObject _prefab;
        private ILabelDeco _deco;
    }
}
