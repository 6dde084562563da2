/*
 * Base for UI panes that scroll a content RectTransform inside a ScrollRect_Dll child, or that own
 * a bare "Content" child when no scroll rect is found. DrawStyle locates the scroll rect, wires
 * its content and viewport and subscribes OnScrollChanged; OnDisable unsubscribes and drops it, so
 * DrawStyle must run again after re-enabling. Scroll state is kept twice: scrollPosition as the
 * scroll rect reports it, and scrollPreset with y flipped, which SetValue writes and
 * DrawScrollPreset pushes back. Border and scroll changes raise invalidations rather than drawing
 * directly.
 */
using pure.refactor;
using pure.ui;
using pure.utils.task;
using UnityEngine;
using UnityEngine.UI;

namespace game.ui {
    public abstract class BaseScrollPane : UICore, IValueField<float>
    {
        [SerializeField]
        Vector4 _border = Vector4.zero;
        [SerializeField]
        ScrollViewStyle _scrollSetting = new ScrollViewStyle();

        protected RectTransform content { get; private set; }
        protected RectTransform viewport { get; private set; }
        protected ScrollRect_Dll clipRect { get; private set; }

        public Vector4 border
        {
            get { return _border; }
            // Setting an equal border does nothing; a real change raises a Size invalidation.
            set
            {
                if (_border != value) {
                    _border = value;
                    Invalidate(InvalidateType.Size);
                }
            }
        }
        public ScrollViewStyle scrollSetting { get { return _scrollSetting; } }
        protected Vector2 scrollPosition { get; private set; }
        /// <summary>
        /// y is stored as 1 - y, so scroll (0.3, 0.8) is kept as preset (0.3, 0.2).
        /// </summary>
        protected Vector2 scrollPreset { get; private set; }

        protected override void OnDimensionChange()
        {
            Invalidate(InvalidateType.Render);
        }

        protected virtual void OnScrollChanged(Vector2 scroll)
        {
            // Only a real change refreshes both copies and requests a Render invalidation, so
            // repeated events for the same position are ignored.
            if (scrollPosition != scroll) {
                scrollPosition = scroll;
                scrollPreset = new Vector2(scroll.x, 1 - scroll.y);
                Invalidate(InvalidateType.Render);
            }
        }

        /// <summary>
        /// Flips the stored y back before assigning, then reads the position the scroll rect
        /// actually reports so scrollPosition matches it.
        /// </summary>
        protected virtual void DrawScrollPreset()
        {
            if (clipRect) {
                var sp = scrollPreset;
                sp.y = 1 - sp.y;
                clipRect.normalizedPosition = sp;
                scrollPosition = clipRect.normalizedPosition;
            }
        }

        /// <summary>
        /// Returns the viewport's size placed at the content's local position with x negated;
        /// content at (-120, 40) gives a rect at (120, 40). Without a viewport it returns false and
        /// Rect.zero.
        /// </summary>
        protected virtual bool CalcViewportRect(out Rect r)
        {
            if (viewport != null) {
                r = viewport.rect;
                r.position = content.localPosition;
                r.x *= -1;
                return true;
            }
            r = Rect.zero;
            return false;
        }

        protected override void DrawStyle()
        {
            // Detaching first keeps a repeated DrawStyle on the same scroll rect from adding a
            // second listener.
            if (clipRect) {
                clipRect.onValueChanged.RemoveListener(OnScrollChanged);
            }

            base.DrawStyle();
            clipRect = GetComponentInChildren<ScrollRect_Dll>();

            if (clipRect) {
                content = clipRect.content;
                content.anchoredPosition = Vector2.zero;
                // With no viewport set, the scroll rect's own RectTransform serves as the
                // viewport.
                viewport = clipRect.viewport != null ? clipRect.viewport : clipRect.GetComponent<RectTransform>();
                // Content is anchored and pivoted at the top-left, while the viewport below is
                // stretched over its whole parent.
                UpdateContentSetting();
                viewport.anchorMin = Vector2.zero;
                viewport.anchorMax = Vector2.one;

                scrollSetting.Update(clipRect);

                // The viewport image must not catch raycasts; the scroll rect's own graphics catch
                // them only when it scrolls on at least one axis.
                var img = viewport.GetComponent<Image>();
                if (img) {
                    img.raycastTarget = false;
                }

                clipRect.onValueChanged.AddListener(OnScrollChanged);
                var raycast = clipRect.horizontal || clipRect.vertical;
                foreach (var raycaster in clipRect.GetComponents<Graphic>()) {
                    raycaster.raycastTarget = raycast;
                }
            } else if (content == null || content.parent != transform) {
                content = new GameObject("Content", new System.Type[] { typeof(RectTransform) }).GetComponent<RectTransform>();
                content.anchorMin = Vector2.up;
                content.anchorMax = Vector2.up;
                content.pivot = Vector2.up;
                content.sizeDelta = new Vector2(0, 300);
                content.SetParent(transform, false);
            }
        }

        protected virtual void UpdateContentSetting()
        {
            if (content) {
                content.anchorMin = Vector2.up;
                content.anchorMax = Vector2.up;
                content.pivot = Vector2.up;
            }
        }

        protected virtual void DrawLayout()
        {
            scrollSetting.DrawLayout(clipRect, viewport, border);
        }

        /// <summary>
        /// Clamps to 0..1 and stores it per enabled axis with y flipped: 0.25 with both axes gives
        /// preset (0.25, 0.75), which DrawScrollPreset turns back into (0.25, 0.25). A disabled
        /// axis stays 0 in the preset.
        /// </summary>
        void IValueField<float>.SetValue(float val)
        {
            val = Mathf.Clamp01(val);
            Vector2 vec = Vector2.zero;
            if (_scrollSetting.useHorizontal) {
                vec.x = val;
            }
            if (_scrollSetting.useVertical) {
                vec.y = 1 - val;
            }
            scrollPreset = vec;
            Invalidate(InvalidateType.Position);
        }

        protected override void OnDisable()
        {
            // Clearing clipRect makes the next DrawStyle look the scroll rect up again.
            if (clipRect) {
                clipRect.onValueChanged.RemoveListener(OnScrollChanged);
                clipRect = null;
            }
            base.OnDisable();
        }

        /// <summary>
        /// The horizontal position wins when both axes scroll; 0 is returned when there is no
        /// scroll rect or neither axis scrolls.
        /// </summary>
        float IValueField<float>.GetValue()
        {
            if (clipRect) {
                if (clipRect.horizontal) {
                    return clipRect.horizontalNormalizedPosition;
                } else if (clipRect.vertical) {
                    return clipRect.verticalNormalizedPosition;
                }
            }
            return 0;
        }

        public enum HorizontalBarPlacement
        {
            Top,
            Bottom
        }
        public enum VerticalBarPlacement
        {
            Left,
            Right
        }
    }
}
