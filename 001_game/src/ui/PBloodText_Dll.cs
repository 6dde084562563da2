/*
 * Floating pop-up text that lays out its own children in a single row and sizes itself to fit
 * them. It also holds the settings for its rise-and-fade animation: start and end points, per-axis
 * curves, scale and alpha curves, and a duration. Unity's layout system first calls
 * CalculateLayoutInputHorizontal and CalculateLayoutInputVertical, which fill the preferred sizes.
 * It then calls SetLayoutHorizontal before SetLayoutVertical, which move the children and resize
 * this rect. Enabling the component or changing its children requests a rebuild. CalcOffset and
 * SetAlpha serve the animation: one shifts the path upward, the other fades through an optional
 * CanvasGroup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;

namespace game.ui
{
    /// <summary>
    /// 弹起消失飘字
    /// </summary>
    public abstract class PBloodText_Dll:UIBehaviour,ILayoutElement,ILayoutGroup
    {
        #region properties

        /// <summary>
        /// 起始点
        /// </summary>
        public Vector3 start = Vector3.zero;

        /// <summary>
        /// 结束点
        /// </summary>
        public Vector3 end = Vector3.zero;

        /// <summary>
        /// 空间
        /// </summary>
        public Vector2 space = Vector2.zero;

        /// <summary>
        /// 最大偏移值
        /// </summary>
        public float maxOffset = 10f;

        /// <summary>
        /// x轴的动画曲线
        /// </summary>
        public AnimationCurve xCurve = new AnimationCurve();

        /// <summary>
        /// y轴的动画曲线
        /// </summary>
        public AnimationCurve yCurve = new AnimationCurve();

        /// <summary>
        /// z轴的动画曲线
        /// </summary>
        public AnimationCurve zCurve = new AnimationCurve();

        /// <summary>
        /// 缩放的动画曲线
        /// </summary>
        public AnimationCurve scaleCurve = new AnimationCurve();

        /// <summary>
        /// 透明度动画曲线
        /// </summary>
        public AnimationCurve alphaCurve = new AnimationCurve();
        /// <summary>
        /// 动画时间
        /// </summary>
        [Range(0.1f,5f)]
        public float duration = 0.5f;
        /// <summary>
        /// 偏移位置
        /// </summary>
        [Range(0f,1f)]
        public float percentOffset;

        private RectTransform _rect = null;
        public RectTransform rectTransform {
            get {
                // Unity's overloaded bool test also treats a destroyed component as missing, so
                // the cache is fetched again in that case.
                if(!_rect) _rect = GetComponent<RectTransform>();
                return _rect;
            }
        }
        /// <summary>
        /// 曲线组
        /// </summary>
        public AnimationCurve[] corrdCurves { get; } = new AnimationCurve[3];

        /// <summary>
        /// 画布组
        /// </summary>
        public CanvasGroup canvasGroup = null;

        #endregion

        #region methods

        protected override void OnEnable()
        {
            base.OnEnable();
            // The curve array is only filled here, so its entries stay null until the first
            // enable. Replacing xCurve, yCurve or zCurve later is not seen until the component is
            // enabled again.
            corrdCurves[0] = xCurve;
            corrdCurves[1] = yCurve;
            corrdCurves[2] = zCurve;
            set_dirty();
        }

        /// <summary>
        /// 设置透明度
        /// </summary>
        /// <param name="val"></param>
        public void SetAlpha(float val) {
            // With no CanvasGroup assigned, the call does nothing.
            if(canvasGroup) canvasGroup.alpha = val;
        }
        /// <summary>
        /// 计算插值
        /// </summary>
        /// <param name="height">飘字高度</param>
        /// <param name="v0">首位</param>
        /// <param name="v1">末位</param>
        public void CalcOffset(float height,out Vector3 v0,out Vector3 v1) {
            // The lift is a share of the text height, capped at maxOffset. Example: height 40,
            // percentOffset 0.5, maxOffset 10 gives min(10, 20) = 10. The start then rises by 10
            // and the end by 20, because the end gets twice the offset.
            float offset = Mathf.Min(maxOffset, height * percentOffset);
            v0 = start;
            v1 = end;
            v0.y += offset;
            v1.y += offset + offset;
        }

        #region layout

        float _preferWidth = 0f;
        float _preferHeight = 0f;
        DrivenRectTransformTracker _tracker;

        /// <summary>
        /// Minimum and preferred sizes both report the last values computed in
        /// calculate_layout_input. A flexible size of -1 tells the layout system this element asks
        /// for no flexible space.
        /// </summary>
        public float minWidth => _preferWidth;
        public float preferredWidth => _preferWidth;
        public float flexibleWidth => -1f;
        public float minHeight => _preferHeight;
        public float preferredHeight => _preferHeight;
        public float flexibleHeight => -1f;
        public int layoutPriority => 0;
        /// <summary>
        /// Along x, children are placed left to right. Each starts at cursor v with width sz, then
        /// v moves on by sz + space.x. Example: widths 30 and 20 with space.x 5 put the children at
        /// 0 and 35, and the total width becomes 60, trailing spacing included.
        /// </summary>
        private void handle_self_fitting_along_axis(int axis) {//自调整大小
            float v = 0f;
            if (axis == 0) { // horizontal

                for (int i = 0, count = rectTransform.childCount; i < count; ++i) {
                    var correctRT = rectTransform.GetChild(i) as RectTransform;
                    // The as-cast gives null for a child without a RectTransform, so such children
                    // are skipped along with inactive ones. Hidden children therefore take no
                    // room.
                    if (!correctRT || correctRT == null || !correctRT.gameObject.activeInHierarchy)
                        continue;

                    var layoutIgnorer = correctRT.GetComponent<ILayoutIgnorer>();
                    if (layoutIgnorer != null && layoutIgnorer.ignoreLayout)
                        continue;

                    var layoutElement = correctRT.GetComponent<ILayoutElement>();
                    // A child with any ILayoutElement, such as a UI Graphic, is measured by its
                    // preferred size. Any other child keeps its current rect size.
                    float sz = layoutElement == null ? correctRT.rect.size[axis] : LayoutUtility.GetPreferredWidth(correctRT);

                    // The tracker marks these properties as driven by this component, so they are
                    // locked in the inspector until the tracker is cleared.
                    _tracker.Add(this, correctRT,
                        DrivenTransformProperties.AnchoredPositionX
                    );

                    correctRT.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, v, sz);

                    sz += space[axis];
                    v += sz;
                }

                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, v);
                _tracker.Add(this, rectTransform, DrivenTransformProperties.SizeDeltaX);
            }
            else {
                // Along y, children are not stacked. Each is moved to anchored y = 0, and this
                // rect takes the height of the tallest child. space.y is never read. With no
                // eligible children the height becomes 0.
                for (int i = 0, count = rectTransform.childCount; i < count; ++i) {
                    var correctRT = rectTransform.GetChild(i) as RectTransform;
                    if (!correctRT || correctRT == null || !correctRT.gameObject.activeInHierarchy)
                        continue;

                    var layoutIgnorer = correctRT.GetComponent<ILayoutIgnorer>();
                    if (layoutIgnorer != null && layoutIgnorer.ignoreLayout)
                        continue;

                    var layoutElement = correctRT.GetComponent<ILayoutElement>();
                    float sz = layoutElement == null ? correctRT.rect.size[axis] : LayoutUtility.GetPreferredHeight(correctRT);

                    var anchor = correctRT.anchoredPosition;
                    anchor.y = 0f;
                    correctRT.anchoredPosition = anchor;

                    _tracker.Add(this, correctRT,
                        DrivenTransformProperties.AnchoredPositionY
                    );

                    if (v < sz) {
                        v = sz;
                    }
                }

                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, v);
                _tracker.Add(this, rectTransform, DrivenTransformProperties.SizeDeltaY);
            }
        }//自调整大小

        /// <summary>
        /// Unity sends this message when children are added, removed or reordered, so the row is
        /// rebuilt.
        /// </summary>
        protected virtual void OnTransformChildrenChanged() {
            set_dirty();
        }

        public void CalculateLayoutInputHorizontal() {
            calculate_layout_input(0);
        }

        /// <summary>
        /// Repeats the sums from handle_self_fitting_along_axis without moving anything: width is
        /// the sum of child widths plus space.x each, height is the largest child height. The two
        /// must stay in step, or the reported preferred size will not match the size actually
        /// applied.
        /// </summary>
        private void calculate_layout_input(int axis) {
            float v = 0f;
            if (axis == 0) {
                // horizontal
                for (int i = 0, count = rectTransform.childCount; i < count; ++i) {
                    var correctRT = rectTransform.GetChild(i) as RectTransform;
                    if (!correctRT || correctRT == null || !correctRT.gameObject.activeInHierarchy)
                        continue;

                    var layoutIgnorer = correctRT.GetComponent<ILayoutIgnorer>();
                    if (layoutIgnorer != null && layoutIgnorer.ignoreLayout)
                        continue;

                    var layoutElement = correctRT.GetComponent<ILayoutElement>();
                    float sz = layoutElement == null ? correctRT.rect.size[axis] : LayoutUtility.GetPreferredWidth(correctRT);

                    sz += space[axis];
                    v += sz;
                }

                _preferWidth = v;
            }
            else {
                // align
                for (int i = 0, count = rectTransform.childCount; i < count; ++i) {
                    var correctRT = rectTransform.GetChild(i) as RectTransform;
                    if (!correctRT || correctRT == null || !correctRT.gameObject.activeInHierarchy)
                        continue;

                    var layoutIgnorer = correctRT.GetComponent<ILayoutIgnorer>();
                    if (layoutIgnorer != null && layoutIgnorer.ignoreLayout)
                        continue;

                    var layoutElement = correctRT.GetComponent<ILayoutElement>();
                    float sz = layoutElement == null ? correctRT.rect.size[axis] : LayoutUtility.GetPreferredHeight(correctRT);

                    if (v < sz) {
                        v = sz;
                    }
                }

                _preferHeight = v;
            }
        }

        public void CalculateLayoutInputVertical() {
            calculate_layout_input(1);
        }

        public virtual void SetLayoutHorizontal() {
            // Only the horizontal pass clears the tracker. The vertical pass adds to it and
            // depends on the horizontal pass running first in the same rebuild.
            _tracker.Clear();
            handle_self_fitting_along_axis(0);
        }

        public virtual void SetLayoutVertical() {
            handle_self_fitting_along_axis(1);
        }

        private void set_dirty() {
            // While inactive, no rebuild is requested.
            if (IsActive()) {
                // When a layout rebuild is already running, the request is moved to a coroutine
                // that marks the rect on the next frame instead.
                if (!CanvasUpdateRegistry.IsRebuildingLayout())
                    LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
                else
                    StartCoroutine(delayed_set_dirty(rectTransform));
            }
        }

        /// <summary>
        /// Takes the rect as a parameter because the method is static. It waits one frame with
        /// yield return null before marking the rect for rebuild.
        /// </summary>
        private static IEnumerator delayed_set_dirty(RectTransform rect) {
            yield return null;
            LayoutRebuilder.MarkLayoutForRebuild(rect);
        }

        #endregion

        #endregion
    }

}
