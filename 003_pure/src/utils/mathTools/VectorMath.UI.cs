using UnityEngine;

namespace pure.utils.mathTools
{
    public static partial class VectorMath
    {
        /// <summary>
        /// Scratch vertices of one UI quad, shared by the graphics of the main thread.
        /// </summary>
        public static readonly UIVertex[] vertex = new UIVertex[4];

        /// <summary>
        /// Whether a world point is in front of the camera and inside its view.
        /// </summary>
        public static bool InCamera(Camera cam, Vector3 world)
        {
            var v = cam.WorldToViewportPoint(world);
            return v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
        }

        /// <summary>
        /// A screen point in the local space of a UI rect seen by uiCam (null for an overlay canvas).
        /// </summary>
        public static Vector2 ScreenToUI(Vector2 screen, RectTransform rect, Camera uiCam)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screen, uiCam, out var local);
            return local;
        }

        public static bool TryWorldToUI(Vector3 world, Camera worldCam, RectTransform rect, out Vector2 anchor)
        {
            return TryWorldToUI(world, worldCam, rect, null, out anchor);
        }

        /// <summary>
        /// The point of a UI rect over a world point; false when the point is behind the camera.
        /// </summary>
        public static bool TryWorldToUI(Vector3 world, Camera worldCam, RectTransform rect, Camera uiCam, out Vector2 anchor)
        {
            var screen = worldCam.WorldToScreenPoint(world);
            if (screen.z < 0)
            {
                anchor = Vector2.zero;
                return false;
            }

            return RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screen, uiCam, out anchor);
        }
    }
}
