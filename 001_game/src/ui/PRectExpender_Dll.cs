/*
 * Resizes its own RectTransform to follow the preferred size of a target graphic plus a margin. On
 * enable it subscribes to the target's dirty-layout callback, and on disable it unsubscribes, so
 * resizing happens whenever the target's layout changes. When the target carries a
 * TextAutoSize_Dll, the target's width is also clamped to that component's maxWidth or grown to
 * its preferred width.
 */
using pure.utils.debug;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace game.ui
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class PRectExpender_Dll : UIBehaviour
    {
        public enum ExpandDir
        {
            Horizontal,
            Vertical
        }

        /// <summary>
        /// 扩展方向
        /// </summary>
        public ExpandDir dir = ExpandDir.Vertical;

        public Graphic target;

        /// <summary>
        /// 扩展时增加的大小
        /// </summary>
        public Vector2 margin = Vector2.zero;

        private TextAutoSize_Dll _textAutoSize;
        private RectTransform _targetTransform;
        private RectTransform _rect;

        protected override void OnEnable()
        {
            base.OnEnable();
            if (target)
            {
                // The target and its cached components are captured only here, when the component
                // is enabled.
                target.RegisterDirtyLayoutCallback(OnTargetDirty);
                _textAutoSize = target.GetComponent<TextAutoSize_Dll>();
                _targetTransform = target.rectTransform;
            }
            else
            {
                _textAutoSize = null;
                _targetTransform = null;
            }

            _rect = GetComponent<RectTransform>();
        }

        private void OnTargetDirty()
        {
            if (IsActive())
            {
                Vector2 sizeDelta = _rect.sizeDelta;
                float w = LayoutUtility.GetPreferredWidth(target.rectTransform);
                // The target's width is adjusted before its height is measured, so in vertical
                // mode the preferred height reflects the width just set.
                UpdateTargetPreferWidth(w);
                if (dir == ExpandDir.Horizontal)
                {
                    sizeDelta.x = w + margin.x + margin.y;
                }
                else
                {
                    float h = GetTargetHeight();
                    sizeDelta.y = h + margin.x + margin.y;
                }


                _rect.sizeDelta = sizeDelta;
            }
        }

        private void UpdateTargetPreferWidth(float targetPreferWidth)
        {
            if (_textAutoSize)
            {
                // A preferred width above maxWidth is clamped to maxWidth. Otherwise the target
                // only ever grows to its preferred width and is never shrunk here.
                if (targetPreferWidth > _textAutoSize.maxWidth)
                    _targetTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _textAutoSize.maxWidth);
                else
                {
                    if (_targetTransform.sizeDelta.x < targetPreferWidth)
                        _targetTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, targetPreferWidth);
                }
            }
        }

        private float GetTargetHeight()
        {
            return LayoutUtility.GetPreferredHeight(target.rectTransform);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (target) target.UnregisterDirtyLayoutCallback(OnTargetDirty);
        }
    }
}
