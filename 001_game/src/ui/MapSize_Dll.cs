/*
 * Sizes a map rect to the map control's sprite and, when a scroll view is set, scrolls so the
 * followed target is in view. On enable it fills missing references from its own RectTransform and
 * the parent MapControl_Dll, resizes, then scrolls once. A scene change only resizes. The offset
 * and rotation setters and Tick do nothing.
 */
using game.manager;
using game.physic;
using pure.ticker;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ui
{
    public abstract class MapSize_Dll : UIBehaviour, IMapControl, ITicker
    {
        public ScrollRect_Dll scroll;
        [SerializeField] private RectTransform _rectTransform;
        [SerializeField] private MapControl_Dll _control;

        Vector2 IMapControl.offset
        {
            set { }
        }

        float IMapControl.cameraRotate
        {
            set { }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Serialized references take priority; lookups run only when they are empty.
            if (!_rectTransform)
                _rectTransform = GetComponent<RectTransform>();
            if (!_control)
                _control = GetComponentInParent<MapControl_Dll>();
            update_size();
            follow_camera();
        }

        void ITicker.Tick(double now)
        {
        }

        private void follow_camera()
        {
            // Scrolling happens only with a scroll view, a followed target and a successful map
            // conversion.
            if (scroll)
            {
                var en = SceneCenter.followTarget;
                if (en != null && _control.TryWorld2Map(en.position, out var v))
                {
                    // 转换 锚点做平移
                    var rect = _rectTransform.rect;
                    var sze = rect.size;
                    var pv = _rectTransform.pivot;
                    // The point is shifted by pivot × size before being converted to world space
                    // for ScrollTo. For example, size (400, 300) with pivot (0.5, 0.5) shifts v by
                    // (-200, -150).
                    v.x -= sze.x * pv.x;
                    v.y -= sze.y * pv.y;
                    v = transform.TransformPoint(v);
                    scroll.ScrollTo(v);
                }
            }
        }

        private void update_size()
        {
            if (_control)
            {
                var sprite = _control.GetSprite();
                if (sprite)
                {
                    // Size is the sprite's texture rect times the control's image scale. For
                    // example, 1024×512 at scale 0.5 gives 512×256.
                    _rectTransform.sizeDelta = sprite.textureRect.size * _control.GetImageScale();
                }
            }
        }

        void IMapControl.OnSceneChange()
        {
            update_size();
        }
    }
}
