/*
 * Serializable scroll settings that configure a ScrollRect_Dll and lay out its viewport and
 * scrollbars by hand. Update copies movement, scrollbar and step settings onto the scroll rect.
 * DrawLayout works in the scroll view's local space with the origin at the top-left and y growing
 * downward: it shrinks the viewport by the border and bar sizes, places the bars around a guide
 * rect, then has the scroll rect redo its own layout. Place turns each computed rect into top-left
 * anchored RectTransform values.
 */
using System;
using pure.utils.events;
using UnityEngine;
using UnityEngine.UI;
using XLua;

namespace game.ui
{
    [Serializable]
    public class ScrollViewStyle
    {
        [SerializeField]
        public bool useHorizontal = false;

        /// <summary>
        /// Subtracted from the horizontal bar's length in DrawLayout and passed on as scrollbar
        /// spacing; the default -3 makes the bar 3 longer.
        /// </summary>
        [SerializeField]
        public float horizontalSpace = -3;

        [SerializeField]
        public ScrollRect.ScrollbarVisibility horizontalBarVisibility =
            ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;

        [SerializeField]
        public Scrollbar.Direction horizontalDirecion;

        [SerializeField]
        public bool useVertical = true;

        [SerializeField]
        public float verticalSpace = -3;

        [SerializeField]
        public ScrollRect.ScrollbarVisibility verticalBarVisibility =
            ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;

        [SerializeField]
        public Scrollbar.Direction verticalDirection = Scrollbar.Direction.BottomToTop;

        [SerializeField]
        public ScrollRect.MovementType movementType = ScrollRect.MovementType.Elastic;

        [SerializeField]
        public float elasticity = 0.1f;

        [SerializeField]
        public bool inertia = true;

        [SerializeField]
        public float decelerationRate = 0.135f;

        [SerializeField]
        public float sensitivity = 1;

        [SerializeField]
        public BaseScrollPane.HorizontalBarPlacement horizontalPlacement =
            BaseScrollPane.HorizontalBarPlacement.Bottom;

        [SerializeField]
        public BaseScrollPane.VerticalBarPlacement verticalPlacement =
            BaseScrollPane.VerticalBarPlacement.Right;

        [SerializeField]
        public Vector2 stepSize = Vector2.zero;

        [SerializeField]
        public Vector2 stepSensitivity = Vector2.one;

        [SerializeField]
        public int maxSteps = 10;

        [SerializeField]
        public bool restrictToTheBounds = true;

        internal void Update(ScrollRect_Dll scroll)
        {
            scroll.elasticity = elasticity;
            scroll.inertia = inertia;
            scroll.decelerationRate = decelerationRate;
            scroll.scrollSensitivity = sensitivity;
            scroll.movementType = movementType;

            scroll.horizontal = useHorizontal;
            // With the axis on, every mode except Permanent becomes AutoHide, so
            // AutoHideAndExpandViewport is not passed on (DrawLayout sizes the viewport itself);
            // with the axis off the result is Permanent.
            scroll.horizontalScrollbarVisibility = useHorizontal
                ? (horizontalBarVisibility != ScrollRect.ScrollbarVisibility.Permanent
                    ? ScrollRect.ScrollbarVisibility.AutoHide
                    : ScrollRect.ScrollbarVisibility.Permanent)
                : ScrollRect.ScrollbarVisibility.Permanent;
            scroll.horizontalScrollbarSpacing = horizontalSpace;
            // Direction is applied only when a scrollbar is assigned.
            if (scroll.horizontalScrollbar)
            {
                scroll.horizontalScrollbar.direction = horizontalDirecion;
            }

            scroll.vertical = useVertical;
            scroll.verticalScrollbarVisibility = useVertical
                ? (verticalBarVisibility != ScrollRect.ScrollbarVisibility.Permanent
                    ? ScrollRect.ScrollbarVisibility.AutoHide
                    : ScrollRect.ScrollbarVisibility.Permanent)
                : ScrollRect.ScrollbarVisibility.Permanent;
            scroll.verticalScrollbarSpacing = verticalSpace;
            if (scroll.verticalScrollbar) scroll.verticalScrollbar.direction = verticalDirection;

            scroll.stepSize = stepSize;
            scroll.maxSteps = maxSteps;
            scroll.stepSensitivity = stepSensitivity;
            scroll.restrictToTheBounds = restrictToTheBounds;
        }

        internal void DrawLayout(ScrollRect_Dll scrollView, RectTransform viewport, Vector4 border)
        {
            // Nothing is laid out when the scroll view or viewport is missing or the transform is
            // not a RectTransform.
            if (!scrollView || !viewport) return;
            var scrollTransform = scrollView.transform as RectTransform;
            if (!scrollTransform) return;
            Rect rect = scrollTransform.rect;
            // Zeroing the origin makes all rects relative to the scroll view's own top-left rather
            // than its pivot.
            rect.x = 0;
            rect.y = 0;
            var hTransform = scrollView.horizontalScrollbar ? scrollView.horizontalScrollbar.transform as RectTransform
                : null;
            var vTransform = scrollView.verticalScrollbar ? scrollView.verticalScrollbar.transform as RectTransform
                : null;

            // Unused or missing bars count as zero size, so later arithmetic needs no extra
            // branches.
            Rect hRect = useHorizontal && hTransform ? hTransform.rect : Rect.zero;
            Rect vRect = useVertical && vTransform ? vTransform.rect : Rect.zero;


            Rect viewportRect = rect;

            // border holds left (x), top (y), right (z) and bottom (w); a top bar pushes the
            // viewport down, a bottom bar only shortens it.
            if (hTransform && useHorizontal)
            {
                if (horizontalPlacement == BaseScrollPane.HorizontalBarPlacement.Top)
                {
                    viewportRect.y += hRect.height + border.y;
                    viewportRect.height -= hRect.height + border.y + border.w;
                }
                else
                {
                    viewportRect.y += border.y;
                    viewportRect.height -= hRect.height + border.y + border.w;
                }
            }
            else
            {
                viewportRect.y += border.y;
                viewportRect.height -= border.y + border.w;
            }

            // Same along x; e.g. a 300x200 view, border 4 all round, a 10-wide right bar and no
            // horizontal bar gives viewport (4, 4, 282, 192).
            if (vTransform && useVertical)
            {
                if (verticalPlacement == BaseScrollPane.VerticalBarPlacement.Left)
                {
                    viewportRect.x += (vRect.width + border.x);
                    viewportRect.width -= (vRect.width + border.x + border.z);
                }
                else
                {
                    viewportRect.x += border.x;
                    viewportRect.width -= (vRect.width + border.x + border.z);
                }
            }
            else
            {
                viewportRect.x += border.x;
                viewportRect.width -= (border.x + border.z);
            }

            Place(viewport, viewportRect);

            // gR is the guide rect the bars are placed against; with AutoHideAndExpandViewport its
            // width is the viewport width minus the vertical bar, shifted right by that width for
            // a right bar (example: x 14, width 272), otherwise it loses the bar width on both
            // sides.
            Rect gR = rect;
            if (horizontalBarVisibility == ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport)
            {
                gR.x = viewportRect.x;
                gR.width = viewportRect.width - vRect.width;

                if (verticalPlacement == BaseScrollPane.VerticalBarPlacement.Right) gR.x += vRect.width;
            }
            else if (useVertical && vTransform)
            {
                gR.x += vRect.width;
                gR.width -= vRect.width * 2;
            }

            // Same along y, using the vertical visibility setting and the horizontal bar height.
            if (verticalBarVisibility == ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport)
            {
                gR.y = viewportRect.y;
                gR.height = viewportRect.height - hRect.height;

                if (horizontalPlacement == BaseScrollPane.HorizontalBarPlacement.Bottom) gR.y += hRect.height;
            }
            else if (useHorizontal && hTransform)
            {
                gR.y += hRect.height;
                gR.height -= hRect.height * 2;
            }

            if (useHorizontal && hTransform)
            {
                // Length adds the vertical bar's width back and subtracts the spacing; the x start
                // depends on which side the vertical bar sits.
                float width = gR.width - horizontalSpace + vRect.width;
                float newX = !useVertical || !vTransform ? gR.x :
                    ((verticalPlacement == BaseScrollPane.VerticalBarPlacement.Left) ? (gR.x + horizontalSpace) : (gR.x - vRect.width));
                Place(hTransform,
                    (horizontalPlacement == BaseScrollPane.HorizontalBarPlacement.Top)
                        ? new Rect(newX, gR.y - hRect.height, width, hRect.height)
                        : new Rect(newX, gR.yMax, width, hRect.height));
            }

            if (useVertical && vTransform)
            {
                // Example: height 192 - (-3) + 0 = 195, newY 4, and a right bar is placed at (286,
                // 4, 10, 195).
                float height = gR.height - verticalSpace + hRect.height;
                float newY = !useHorizontal || !hTransform ? gR.y :
                    ((horizontalPlacement == BaseScrollPane.HorizontalBarPlacement.Top) ? (gR.y + verticalSpace) : (gR.y - hRect.height));
                Place(vTransform,
                    (verticalPlacement == BaseScrollPane.VerticalBarPlacement.Left)
                        ? new Rect(gR.x - vRect.width, newY, vRect.width, height)
                        : new Rect(gR.xMax, newY, vRect.width, height));
            }

            if (scrollView)
            {
                // Lets the scroll rect recompute its own layout after the manual placement.
                scrollView.SetLayoutHorizontal();
                scrollView.SetLayoutVertical();
            }
        }

        private static void Place(RectTransform transform, Rect rect)
        {
            // A missing transform or a zero rect leaves the transform untouched.
            if (!transform || rect == Rect.zero) return;
            // Anchors and pivot at (0, 1) make anchoredPosition the top-left corner; y is negated
            // because the rects grow downward while Unity's y grows upward.
            transform.anchorMin = Vector2.up;
            transform.anchorMax = Vector2.up;
            transform.pivot = Vector2.up;
            transform.anchoredPosition = new Vector2(rect.x, -rect.y);
            transform.sizeDelta = new Vector2(rect.width, rect.height);
        }
    }
}
