/*
 * Keeps a panel inside the visible screen area. It only acts when a target is set or the panel's
 * name contains "tip". KeepInsideScreen runs from Canvas.willRenderCanvases, from the vertical
 * layout pass and from LateUpdate. It measures the panel together with its visible child graphics
 * in screen pixels against the canvas rect, which is cut to Screen.safeArea and inset by 8. A
 * horizontal overflow first moves the panel to whichever side of the target overflows less, and
 * then clamps it. Vertical overflow is only clamped. The resulting pixel shift is converted back
 * onto the parent's plane.
 */
using game.ui;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace mono.ui.utils
{
    public sealed class AutoPosition : game.ui.AutoPosition_Dll, ILayoutSelfController, ILayoutController
    {
        private const float ScreenPadding = 8f;
        private const float TargetGap = 8f;
        /// <summary>
        /// When both shifts are 0.1 px or less, the panel is not moved, so repeated calls do not
        /// move it by rounding noise.
        /// </summary>
        private const float PositionEpsilon = 0.1f;
        /// <summary>
        /// Reused corner buffers, so no arrays are allocated per call; _targetCorners also serves
        /// each child graphic.
        /// </summary>
        private readonly Vector3[] _panelCorners = new Vector3[4];
        private readonly Vector3[] _targetCorners = new Vector3[4];
        private readonly List<Graphic> _graphics = new List<Graphic>(32);

        protected override void OnEnable()
        {
            base.OnEnable();
            // Must stay paired with the unsubscribe in OnDisable, or the static event keeps
            // calling this component after it is disabled.
            Canvas.willRenderCanvases += KeepInsideScreen;
        }

        protected override void OnDisable()
        {
            Canvas.willRenderCanvases -= KeepInsideScreen;
            base.OnDisable();
        }

        /// <summary>
        /// The class re-lists ILayoutSelfController, so layout calls made through the interface
        /// reach these `new` methods.
        /// </summary>
        public new void SetLayoutHorizontal()
        {
            base.SetLayoutHorizontal();
        }

        public new void SetLayoutVertical()
        {
            base.SetLayoutVertical();
            // Clamping happens after the vertical pass because the layout system runs it after the
            // horizontal one, when both axes are settled.
            KeepInsideScreen();
        }

        private void LateUpdate()
        {
            KeepInsideScreen();
        }

        private void KeepInsideScreen()
        {
            var panel = rectTransform;
            if (!isActiveAndEnabled || !ShouldConstrain(panel))
            {
                return;
            }

            // The search includes this object's own Canvas. The root canvas is used for the camera
            // and the pixel rect.
            var canvas = panel.GetComponentInParent<Canvas>();
            if (canvas == null)
            {
                return;
            }

            var rootCanvas = canvas.rootCanvas;
            var cameraRef = GetCanvasCamera(rootCanvas);
            var safeRect = GetVisibleScreenRect(rootCanvas);
            var safeLeft = safeRect.xMin + ScreenPadding;
            var safeRight = safeRect.xMax - ScreenPadding;
            var safeBottom = safeRect.yMin + ScreenPadding;
            var safeTop = safeRect.yMax - ScreenPadding;
            // With a visible rect of 16 px or less on either axis, padding leaves no room, so
            // nothing is moved.
            if (safeRight <= safeLeft || safeTop <= safeBottom)
            {
                return;
            }

            var bounds = GetPanelScreenBounds(panel, cameraRef);
            var deltaX = 0f;
            // True only when the panel crosses the left or right limit; otherwise deltaX stays 0.
            var targetBoundsResolved = bounds.xMin < safeLeft || bounds.xMax > safeRight;
            if (targetBoundsResolved && TryGetTargetScreenBounds(cameraRef, out var targetBounds))
            {
                var width = bounds.width;
                var leftPlacement = targetBounds.xMin - TargetGap - width;
                var rightPlacement = targetBounds.xMax + TargetGap;
                var leftOverflow = GetHorizontalOverflow(leftPlacement, width, safeLeft, safeRight);
                var rightOverflow = GetHorizontalOverflow(rightPlacement, width, safeLeft, safeRight);
                // The placement with less overflow wins. On a tie, a panel overflowing right goes
                // left, otherwise right. Example: safe range 8–1912, target 1700–1800, width 300.
                // Left = 1392 (overflow 0) and right = 1808 (overflow 196), so left is chosen.
                var nextLeft = leftOverflow < rightOverflow
                    ? leftPlacement
                    : rightOverflow < leftOverflow
                        ? rightPlacement
                        : bounds.xMax > safeRight ? leftPlacement : rightPlacement;
                deltaX = nextLeft - bounds.xMin;
            }

            if (targetBoundsResolved)
            {
                // Clamps whichever position was picked, or the original position when the target
                // has no bounds.
                deltaX += GetAxisContainmentShift(
                    bounds.xMin + deltaX,
                    bounds.xMax + deltaX,
                    safeLeft,
                    safeRight);
            }

            var deltaY = GetAxisContainmentShift(bounds.yMin, bounds.yMax, safeBottom, safeTop);
            if (Mathf.Abs(deltaX) <= PositionEpsilon && Mathf.Abs(deltaY) <= PositionEpsilon)
            {
                return;
            }

            MoveByScreenDelta(panel, cameraRef, new Vector2(deltaX, deltaY));
        }

        /// <summary>
        /// ReferenceEquals treats any assigned object as set, including a destroyed Unity object.
        /// The name match is case-insensitive anywhere, e.g. "ItemTipPanel".
        /// </summary>
        private bool ShouldConstrain(RectTransform panel)
        {
            return !ReferenceEquals(target, null) || panel.name.IndexOf("tip", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private Rect GetPanelScreenBounds(RectTransform panel, Camera camera)
        {
            var bounds = GetScreenBounds(panel, camera, _panelCorners);
            _graphics.Clear();
            // Active objects only, including the panel's own Graphic. Disabled Graphic components
            // are skipped in the loop.
            panel.GetComponentsInChildren(false, _graphics);
            for (var index = 0; index < _graphics.Count; index++)
            {
                var graphic = _graphics[index];
                if (graphic == null || !graphic.enabled || !graphic.gameObject.activeInHierarchy)
                {
                    continue;
                }

                var graphicBounds = GetScreenBounds(graphic.rectTransform, camera, _targetCorners);
                bounds = Union(bounds, graphicBounds);
            }

            return bounds;
        }

        private bool TryGetTargetScreenBounds(Camera camera, out Rect bounds)
        {
            // A SnapData is unwrapped to its own target before matching.
            object targetObject = target;
            if (targetObject is SnapData saveData)
            {
                targetObject = saveData.target;
            }

            // The extra != null uses Unity's equality so a destroyed RectTransform is rejected.
            if (targetObject is UIRendererBase renderer && renderer.GetTransform() is RectTransform rendererRect && rendererRect != null)
            {
                bounds = GetScreenBounds(rendererRect, camera, _targetCorners);
                return true;
            }

            if (targetObject is Component targetComponent && targetComponent != null)
            {
                var targetRect = targetComponent.GetComponent<RectTransform>();
                if (targetRect != null)
                {
                    bounds = GetScreenBounds(targetRect, camera, _targetCorners);
                    return true;
                }
            }

            // A Vector2 target is taken as a screen point and becomes a zero-size rect.
            if (targetObject is Vector2 point)
            {
                bounds = new Rect(point, Vector2.zero);
                return true;
            }

            // Without usable bounds, the caller skips placement and only clamps.
            bounds = default(Rect);
            return false;
        }

        private static Camera GetCanvasCamera(Canvas canvas)
        {
            // A null camera makes RectTransformUtility treat positions as screen pixels.
            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                return null;
            }

            return canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
        }

        /// <summary>
        /// Example: a 2400×1080 canvas with safe area x 120–2280 gives x 120–2280, which becomes
        /// 128–2272 after padding. A zero-size pixelRect falls back to the full screen, and an
        /// empty intersection falls back to the pixelRect.
        /// </summary>
        private static Rect GetVisibleScreenRect(Canvas canvas)
        {
            var pixelRect = canvas.pixelRect;
            if (pixelRect.width <= 0f || pixelRect.height <= 0f)
            {
                pixelRect = new Rect(0f, 0f, Screen.width, Screen.height);
            }

            var safeArea = Screen.safeArea;
            var left = Mathf.Max(pixelRect.xMin, safeArea.xMin);
            var right = Mathf.Min(pixelRect.xMax, safeArea.xMax);
            var bottom = Mathf.Max(pixelRect.yMin, safeArea.yMin);
            var top = Mathf.Min(pixelRect.yMax, safeArea.yMax);
            if (right <= left || top <= bottom)
            {
                return pixelRect;
            }

            return Rect.MinMaxRect(left, bottom, right, top);
        }

        /// <summary>
        /// Projects the four world corners and returns their axis-aligned box, so rotated or scaled
        /// rects still give screen extents; corners must hold four entries.
        /// </summary>
        private static Rect GetScreenBounds(RectTransform source, Camera camera, Vector3[] corners)
        {
            source.GetWorldCorners(corners);
            var first = RectTransformUtility.WorldToScreenPoint(camera, corners[0]);
            var left = first.x;
            var right = first.x;
            var bottom = first.y;
            var top = first.y;

            for (var index = 1; index < corners.Length; index++)
            {
                var point = RectTransformUtility.WorldToScreenPoint(camera, corners[index]);
                left = Mathf.Min(left, point.x);
                right = Mathf.Max(right, point.x);
                bottom = Mathf.Min(bottom, point.y);
                top = Mathf.Max(top, point.y);
            }

            return Rect.MinMaxRect(left, bottom, right, top);
        }

        private static Rect Union(Rect first, Rect second)
        {
            return Rect.MinMaxRect(
                Mathf.Min(first.xMin, second.xMin),
                Mathf.Min(first.yMin, second.yMin),
                Mathf.Max(first.xMax, second.xMax),
                Mathf.Max(first.yMax, second.yMax));
        }

        private static void MoveByScreenDelta(RectTransform panel, Camera camera, Vector2 screenDelta)
        {
            var parent = panel.parent as RectTransform;
            if (parent != null)
            {
                var currentScreen = RectTransformUtility.WorldToScreenPoint(camera, panel.position);
                // Moves the pivot's screen point by the delta and maps it back onto the parent's
                // plane. The local z is restored so depth does not change.
                if (RectTransformUtility.ScreenPointToWorldPointInRectangle(parent, currentScreen + screenDelta, camera, out var nextWorld))
                {
                    var localZ = panel.localPosition.z;
                    panel.position = nextWorld;
                    var nextLocal = panel.localPosition;
                    nextLocal.z = localZ;
                    panel.localPosition = nextLocal;
                    return;
                }
            }

            // When there is no parent RectTransform, this is reached. With no camera, world units
            // are screen pixels, so the delta is added directly; with a camera the panel stays
            // put.
            if (camera == null)
            {
                panel.position += new Vector3(screenDelta.x, screenDelta.y, 0f);
            }
        }

        private static float GetHorizontalOverflow(float left, float width, float safeLeft, float safeRight)
        {
            var right = left + width;
            // Example: left -20, width 100, safe 8–500 gives an overflow of 28 + 0 = 28.
            return Mathf.Max(0f, safeLeft - left) + Mathf.Max(0f, right - safeRight);
        }

        private static float GetAxisContainmentShift(float minimum, float maximum, float safeMinimum, float safeMaximum)
        {
            var size = maximum - minimum;
            var safeSize = safeMaximum - safeMinimum;
            // A span larger than the safe range is centred in it. Otherwise the edge that crosses
            // is pulled back; e.g. 1000–1100 within 8–1072 gives -28.
            if (size > safeSize)
            {
                return (safeMinimum + safeMaximum) * 0.5f - (minimum + maximum) * 0.5f;
            }

            if (minimum < safeMinimum)
            {
                return safeMinimum - minimum;
            }

            if (maximum > safeMaximum)
            {
                return safeMaximum - maximum;
            }

            return 0f;
        }
    }
}
