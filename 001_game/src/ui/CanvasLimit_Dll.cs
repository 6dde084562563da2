/*
 * Sizes its RectTransform on each axis set to PreferredSize, clipped so the rect stays within a
 * fraction of the root canvas. The size is measured from the first other ILayoutElement on the
 * same object. The layout system first calls the CalculateLayoutInput methods, which store the
 * limited size in _prefersize; the min and preferred width and height properties report that
 * value. It then calls the SetLayout methods, which apply the size and mark the size delta as
 * driven through _tracker. Changing either fit mode requests a layout rebuild.
 */
using System.Collections;
using pure.ui;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace game.ui
{
    public abstract class CanvasLimit_Dll : UIBehaviour, ILayoutElement, ILayoutSelfController
    {
        /// <summary>
        /// Per-axis fraction of the canvas's maximum edge that the rect's far edge may reach; the
        /// default of one makes the limit the canvas edge itself.
        /// </summary>
        [SerializeField] private Vector2 _canvasPercent = Vector2.one;

        [SerializeField] private ContentSizeFitter.FitMode _horizontal;
        [SerializeField] private ContentSizeFitter.FitMode _vertical;

        private RectTransform _rect;

        public ContentSizeFitter.FitMode horizontal
        {
            get { return _horizontal; }
            set
            {
                if (_horizontal == value)
                    return;

                _horizontal = value;
                set_dirty();
            }
        }

        public ContentSizeFitter.FitMode vertical
        {
            get { return _vertical; }
            set
            {
                if (_vertical == value)
                    return;

                _vertical = value;
                set_dirty();
            }
        }

        private RectTransform rectTransform
        {
            get
            {
                return _rect
                       ?? (_rect = GetComponent<RectTransform>());
            }
        }

        private DrivenRectTransformTracker _tracker;
        private Vector2 _prefersize = Vector2.zero;

        public Canvas canvas
        {
            get
            {
                if (!_canvas)
                    cache_canvas();
                return _canvas;
            }
        }

        private Canvas _canvas;

        private void cache_canvas()
        {
            var rootCanvas = gameObject.GetComponentInParent<Canvas>();
            // Resolves to the root canvas even when a nested canvas is the nearest parent, so
            // limits are measured against the outermost canvas.
            _canvas = rootCanvas.isRootCanvas ? rootCanvas : rootCanvas.rootCanvas;
        }
        
        /// <summary>
        /// Min and preferred report the same value, so a parent layout cannot shrink the element
        /// below its limited size; get_prefer returns -1 for axes not in PreferredSize, which the
        /// layout system treats as no preference.
        /// </summary>
        public float minWidth => get_prefer(0);

        public float preferredWidth => get_prefer(0);
        public float flexibleWidth => -1;
        public float minHeight => get_prefer(1);
        public float preferredHeight => get_prefer(1);
        public float flexibleHeight => -1;
        public int layoutPriority => 1;

        protected void set_dirty()
        {
            if (IsActive())
            {
                // During a layout rebuild the mark is deferred one frame through delayed_set_dirty
                // rather than made mid-rebuild.
                if (!CanvasUpdateRegistry.IsRebuildingLayout())
                    LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
                else
                    StartCoroutine(delayed_set_dirty(rectTransform));
            }
        }

        private static IEnumerator delayed_set_dirty(RectTransform rect)
        {
            yield return null;
            LayoutRebuilder.MarkLayoutForRebuild(rect);
        }

        private ILayoutElement get_layout()
        {
            // Returns the first ILayoutElement on this object other than this component, or null;
            // the using block releases the pooled list when the method returns.
            using (RecycleListVO<ILayoutElement> recycle = new RecycleListVO<ILayoutElement>())
            {
                var components = recycle.list;
                GetComponents(components);

                for (var index = 0; index < components.Count; index++)
                {
                    if (ReferenceEquals(this, components[index]))
                        continue;
                    return components[index];
                }

                return null;
            }
        }

        private void calculate_layout_input(int axis)
        {
            var fit = axis == 0 ? _horizontal : _vertical;
            // Reset to -1 first, so an axis not in PreferredSize, or one with no canvas, reports
            // no preference.
            _prefersize[axis] = -1;
            if (fit != ContentSizeFitter.FitMode.PreferredSize)
                return;

            if (!canvas) return;
            
            var canvasRect = canvas.GetComponent<RectTransform>();
            var viewrect = canvasRect.rect;
            // Offsets the rect by size times pivot: with pivot (0.5, 0.5), size 1920x1080 and
            // position (-960, -540), the rect moves to start at (0, 0) and its max becomes (1920,
            // 1080).
            viewrect.position += Vector2.Scale(viewrect.size, canvasRect.pivot);
            
            var bound = rectTransform.GetScreenBounds();
            // When another layout element exists, its preferred size replaces the bounds' size:
            // vertically the top edge stays and yMin moves down, horizontally the left edge stays
            // and the width changes.
            var layout = get_layout();
            if (layout != null)
            {
                if (axis == 1)
                    bound.yMin = bound.yMax - layout.preferredHeight;
                else
                    bound.width = layout.preferredWidth;
            }

            var size = bound.size[axis];

            // Example on the vertical axis: canvas max 1000 and percent 0.9 give a limit of 900;
            // bounds with max 950 and size 300 lose 50, leaving 250.
            if (bound.max[axis] >= viewrect.max[axis] * _canvasPercent[axis])
            {
                size -= bound.max[axis] - viewrect.max[axis] * _canvasPercent[axis];
            }

            // A negative min edge is added to the size, trimming the part below zero; a min of -20
            // turns 250 into 230.
            if (bound.min[axis] < 0)
            {
                size += bound.min[axis];
            }

            _prefersize[axis] = size;
        }

        public void CalculateLayoutInputHorizontal()
        {
            calculate_layout_input(0);
        }

        public void CalculateLayoutInputVertical()
        {
            calculate_layout_input(1);
        }

        private void set_layout(int axis)
        {
            var fit = axis == 0 ? _horizontal : _vertical;
            if (fit != ContentSizeFitter.FitMode.PreferredSize)
                return;

            // Recomputed here so the applied size uses the current bounds rather than the value
            // from the calculate pass.
            calculate_layout_input(axis);
            var size = _prefersize[axis];
            rectTransform.SetSizeWithCurrentAnchors((RectTransform.Axis) axis, size);
            var prop = axis == 0
                       ? DrivenTransformProperties.SizeDeltaX
                       : DrivenTransformProperties.SizeDeltaY;
            // The tracker is cleared only in SetLayoutHorizontal, which the layout system calls
            // before SetLayoutVertical, so both axes' driven entries survive each pass.
            _tracker.Add(this, rectTransform, prop);
        }

        public void SetLayoutHorizontal()
        {
            _tracker.Clear();
            set_layout(0);
        }

        public void SetLayoutVertical()
        {
            set_layout(1);
        }

        private float get_prefer(int axis)
        {
            return (axis == 0 ? _horizontal : _vertical) != ContentSizeFitter.FitMode.PreferredSize
                   ? -1
                   : _prefersize[axis];
        }
    }
}
