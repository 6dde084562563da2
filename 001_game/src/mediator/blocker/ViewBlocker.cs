/*
 * Invisible UI graphic that catches pointer input over its rectangle and reports left-button press
 * and release through a bool callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace game.mediator.blocker
{
    class ViewBlocker : Graphic, ICanvasRaycastFilter,
        IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Gets true on left-button down and false on left-button up, and only while the component
        /// is active; when null, nothing is told.
        /// </summary>
        internal Action<bool> events;

        /// <summary>
        /// Left empty so no vertices are produced: the graphic draws nothing but still takes part
        /// in raycasts.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
        }

        protected override void UpdateGeometry()
        {
        }

        /// <summary>
        /// Accepts every point, so any raycast that reaches this graphic's rectangle stops here.
        /// </summary>
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return true;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (IsActive())
            {
                if (eventData.button == PointerEventData.InputButton.Left)
                {
                    events?.Invoke(true);
                }
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (IsActive())
            {
                if (eventData.button == PointerEventData.InputButton.Left)
                {
                    events?.Invoke(false);
                }
            }
        }
    }
}
