/*
 * A camera component that sets the RenderTarget replacement shader the first time it is enabled.
 * Draw publishes a shadow projection matrix, built from the y=0 plane and dir, and the shadow
 * color as global shader values. Inspector edits call SetDirty on the base.
 */
namespace game.mono.isometric {
    using pure.utils.mathTools;
    using UnityEngine;

    [RequireComponent(typeof(Camera))]
    public abstract class IsoShadow_Dll : IsoBase {
        public Color color = Color.black;
        public Vector3 dir = new Vector3(1, -1, 0);
        private Camera _camera;

        protected override void OnEnable() {
            if (!_camera) {
                _camera = GetComponent<Camera>();
                Shader replace = Shader.Find("Pure/Shadow/IsometricRenderer");
                _camera.SetReplacementShader(replace, "RenderTarget");
            }

            base.OnEnable();
        }

        /// <summary>
        /// The matrix projects along dir onto the horizontal plane through the origin.
        /// </summary>
        protected override void Draw() {
            var matrix4X4 = MatrixUtils.CalcShadowMatrix(Vector3.up, Vector3.zero, dir);
            Shader.SetGlobalMatrix("_ISO_SHADOW_MATRIX", matrix4X4);
            Shader.SetGlobalColor("_ISO_SHADOW_COLOR", color);
        }

        protected override void OnValidate() {
            SetDirty();
        }
    }
}
