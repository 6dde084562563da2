/*
 * A camera component that holds settings for raw background and water replacement rendering and
 * runs them before each render. Awake creates the helpers only for the flags set in method at that
 * moment. OnPreRender runs onPreRenderCall first, then the raw background, then water. IsoGraphics
 * reads rawTextureRendering to decide whether layers switch to their replacement shader.
 */
namespace game.mono.isometric {
    using System;
    using cam;
    using scene;
    using pure.assetdb;
    using pure.refactor;
    using pure.utils;
    using pure.utils.material;
    using UnityEngine;
    using UnityEngine.Rendering;

    [RequireComponent(typeof(Camera), typeof(IsoCameraSetting_Dll))]
    public abstract class IsoRenderQueue_Dll : MonoBehaviour {
        [Serializable]
        public class RenderSetting {
            [SerializeField] public DepthTextureMode depthMode;
            [SerializeField] public Shader shader;
            [SerializeField] public bool cutoff;
            [SerializeField] public GraphicLevel graphicLevel = GraphicLevel.Simple;
            [SerializeField] public CompareFunction zTest = CompareFunction.LessEqual;
            [SerializeField] public int renderQueue = 2000;
            [SerializeField, LayerType] public int mask = 0x800;
            [SerializeField] public float cutThreshold = 0.5f;
        }

        /// <summary>
        /// Order matters: each level is compared as an int against SceneManager.qualityLevel.
        /// </summary>
        public enum GraphicLevel {
            Fastest,
            Fast,
            Simple,
            Good
        }

        [SerializeField] public RenderSetting rawSetting = new RenderSetting();

        [SerializeField] public RenderSetting waterSetting = new RenderSetting();

        public Action onPreRenderCall;
        public Color outlineColor = Color.black;
        public bool outline;

        /// <summary>
        /// Repeats the quality check made in IsoRenderMethod_RawBackground.Render, so layers pick
        /// the replacement shader exactly when the raw background is drawn.
        /// </summary>
        public bool rawTextureRendering {
            get {
                if (!isActiveAndEnabled)
                    return false;
                if ((method & RenderReplaceMethod.RawBackground) == 0)
                    return false;
                if ((int) rawSetting.graphicLevel > SceneManager.qualityLevel) {
                    return false;
                }

                return true;
            }
        }

        public bool waterTextureRendering {
            get {
                if (!isActiveAndEnabled)
                    return false;
                if ((this.method & RenderReplaceMethod.Water) == 0)
                    return false;
                if ((int) waterSetting.graphicLevel > SceneManager.qualityLevel) {
                    return false;
                }

                return true;
            }
        }

        [EnumFlag] public RenderReplaceMethod method;
        private IsoRenderMethod_RawBackground _rawBackground;
        private IsoRenderMethod_Water _water;
        private Camera _camera;

        protected void Awake() {
            if ((method & RenderReplaceMethod.RawBackground) != 0) {
                _rawBackground = new IsoRenderMethod_RawBackground(this, rawSetting);
            }

            if ((method & RenderReplaceMethod.Water) != 0) {
                _water = gameObject.AddComponent<IsoRenderMethod_Water>();
            }

            if (!_camera)
                _camera = GetComponent<Camera>();
        }

        protected void OnPreRender() {
            onPreRenderCall?.Invoke();
            if (_rawBackground != null) {
                _rawBackground.Render(_camera);
            }

            if (_water) {
                _water.Render(_camera);
            }
        }

        /// <summary>
        /// Only the raw background helper is disposed; it does not restore the camera's culling
        /// mask.
        /// </summary>
        protected void OnDestroy() {
            if (_rawBackground != null) {
                _rawBackground.Dispose();
                _rawBackground = null;
            }
        }
    }
}
