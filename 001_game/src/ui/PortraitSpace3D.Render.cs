using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;

namespace game.ui
{
    public partial class PortraitSpace3D
    {
        /// <summary>
        /// The layer the space manager's render camera draws.
        /// </summary>
        private const int RENDER_LAYER = 23;

        private static readonly Vector3[] s_corners = new Vector3[4];

        /// <summary>
        /// Puts a pooled instance of prefab into the space (the old content goes back to the pool)
        /// and starts the portrait's actions on it. The space stays hidden until it renders.
        /// </summary>
        public GameObject Show(GameObject prefab, LifeMode life)
        {
            RemoveAllChildren();
            if (!prefab) return null;
            var model = prefab.Get(life);
            model.transform.SetParent(world, false);
            UpdateLayer(RENDER_LAYER);
            world.gameObject.SetActive(false);
            _actions = _portrait.GetComponents<IPortraitAct>();
            for (int i = 0; i < _actions.Length; i++) _actions[i].StartAction(model, world);
            return model;
        }

        /// <summary>
        /// Draws this space alone with cam into the screen rect the portrait covers on the canvas
        /// camera: Scale fits the whole view into the rect, Cut and CutAndScale show the part of
        /// the full screen view that lies under the rect.
        /// </summary>
        public void DoRender(Camera cam, Camera canvasCam, Vector2 pixelViewport)
        {
            if (!world || !_rectTransform || !cam) return;
            _rectTransform.GetWorldCorners(s_corners);
            Vector2 min = RectTransformUtility.WorldToScreenPoint(canvasCam, s_corners[0]);
            Vector2 max = RectTransformUtility.WorldToScreenPoint(canvasCam, s_corners[2]);
            var scissor = Rect.MinMaxRect(min.x, min.y, max.x, max.y);
            if (scissor.width <= 0 || scissor.height <= 0) return;
            var viewport = new Rect(0, 0, pixelViewport.x, pixelViewport.y);

            cam.clearFlags = _portrait.clearFlag;
            cam.pixelRect = scissor;
            Matrix4x4 m;
            if (_portrait.renderMode == UIPortrait_Dll.Mode.Scale)
                Perspective_LH.ViewLH(cam.fieldOfView, scissor.width / scissor.height, cam.nearClipPlane, cam.farClipPlane, out m);
            else
                Perspective_LH.OffCenter(cam.fieldOfView, viewport, cam.nearClipPlane, cam.farClipPlane, viewport, scissor, out m);
            cam.projectionMatrix = m;

            world.gameObject.SetActive(true);
            cam.Render();
            world.gameObject.SetActive(false);
        }
    }
}
