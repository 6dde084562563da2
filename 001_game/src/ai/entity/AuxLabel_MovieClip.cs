/*
 * A pooled label whose PMovieClip_Dll frame follows the entity's missionSymbol. It stays hidden
 * while the index is -1, and each data invalidation rebuilds the instance with the current frame
 * applied.
 */
using pure.ui;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;
namespace game.ai.entity {
    public class AuxLabel_MovieClip : LabelBase {
        /// <summary>
        /// Overrides the base priority with 1.
        /// </summary>
        public override int priority => 1;
        protected override bool shouldRender {
            get {
                return base.shouldRender && _index != -1;
            }
        }
        public AuxLabel_MovieClip(GameObject prefab) {
            _prefab = prefab;
            var deco = _prefab.GetComponent<ILabelDecoSource>();
            if (deco != null) {
                Add(deco.GetDeco());
            }
        }
        protected override void OnDraw() {
            if (IsInvalidate(InvalidateType.Data)) {
                draw_style();
            }
        }
        /// <summary>
        /// The cached index is applied to the new clip, so a rebuilt instance keeps showing the
        /// current frame.
        /// </summary>
        private void draw_style() {
            if (transform) {
                GameObjectPool.Back(transform.gameObject);
            }
            if (_prefab) {
                var go = GameObjectPool.Get(_prefab, LifeMode.SceneLife);
                transform = go.GetComponent<RectTransform>();
                GameObjectUtils.SetActive(go, true);
                go.name = "label_" + entity.name;
                _movie = go.GetComponentInChildren<PMovieClip_Dll>();
                if (_movie) _movie.frameIndex = _index;
            }
        }
        protected override void OnEnter() {
        }
        protected override void OnUpdate(double now) {
            // Acts only when the symbol changes, and applies only non-negative indices to the
            // clip.
            if (_index != entity.missionSymbol) {
                _index = entity.missionSymbol;
                if (_movie && _index >= 0) {
                    _movie.frameIndex = _index;
                }
            }
        }
        protected override void OnExit() {
        }
        private readonly GameObject _prefab;
        /// <summary>
        /// Starts at -1 so the label stays hidden until a symbol is first read.
        /// </summary>
        private int _index = -1;
        private PMovieClip_Dll _movie;
    }
}
