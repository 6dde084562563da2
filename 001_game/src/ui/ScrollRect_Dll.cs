using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace game.ui
{
    /// <summary>
    /// Base of the Scroll Rect component (mono.dll): a scroll rect that can move its content by
    /// whole steps and be scrolled to a point or a child.
    /// A drag on an axis with a step size ends on a whole number of steps from where it began:
    /// the dragged distance times stepSensitivity, in steps, rounded and capped at maxSteps.
    /// </summary>
    public abstract class ScrollRect_Dll : ScrollRect
    {
        /// <summary>
        /// Size of one step per axis; 0 leaves that axis free.
        /// </summary>
        public Vector2 stepSize = Vector2.zero;

        public Vector2 stepSensitivity = Vector2.one;

        public int maxSteps = 10;

        /// <summary>
        /// ScrollTo keeps the content over the whole viewport instead of centring the target
        /// past the content's edges.
        /// </summary>
        public bool restrictToTheBounds = true;

        private Vector2 _dragStart;

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            if (content) _dragStart = content.anchoredPosition;
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            if (!content || (stepSize.x <= 0 && stepSize.y <= 0)) return;
            var pos = content.anchoredPosition;
            for (var axis = 0; axis < 2; axis++)
            {
                if (stepSize[axis] <= 0) continue;
                var steps = Mathf.RoundToInt((pos[axis] - _dragStart[axis]) * stepSensitivity[axis] / stepSize[axis]);
                steps = Mathf.Clamp(steps, -maxSteps, maxSteps);
                pos[axis] = _dragStart[axis] + steps * stepSize[axis];
            }

            SetContentAnchoredPosition(pos);
        }

        /// <summary>
        /// Moves the content so that the world point shows at the viewport's centre.
        /// </summary>
        public void ScrollTo(Vector3 worldPoint)
        {
            if (!content) return;
            var view = viewRect;
            Vector2 local = view.InverseTransformPoint(worldPoint);
            var offset = view.rect.center - local;
            // the normalized position the content has once moved by offset
            var start = content.localPosition;
            content.localPosition = start + (Vector3) offset;
            var n = normalizedPosition;
            content.localPosition = start;
            if (restrictToTheBounds)
            {
                n.x = Mathf.Clamp01(n.x);
                n.y = Mathf.Clamp01(n.y);
            }

            if (horizontal) horizontalNormalizedPosition = n.x;
            if (vertical) verticalNormalizedPosition = n.y;
        }

        /// <summary>
        /// Moves the content so that the child's centre shows at the viewport's centre.
        /// </summary>
        public void ScrollTo(RectTransform target)
        {
            if (!target) return;
            ScrollTo(target.TransformPoint(target.rect.center));
        }
    }
}
