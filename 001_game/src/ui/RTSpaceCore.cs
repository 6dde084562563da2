/*
 * Base for UI elements that show a hidden camera's view. On enable it creates a container and
 * camera offset from the origin, renders into a RenderTexture sized to this RectTransform, and
 * feeds that texture through material into image. Subclasses supply UpdateCameraProjection, which
 * runs again whenever the texture is rebuilt or cameraSetting changes. Disable and destroy tear
 * down the texture, the camera and the container, so each enable starts fresh.
 */
using JetBrains.Annotations;
using pure.ui;
using pure.utils.debug;
using pure.utils.material;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ui
{
    public abstract class RTSpaceCore : UIBehaviour
    {
        /// <summary>
        /// Shared counter that gives each instance a distinct id, starting at 1, used to place its
        /// container.
        /// </summary>
        private static int count = 1;
        /// <summary>
        /// Last texture size and HDR flag; the texture is rebuilt only when these differ.
        /// </summary>
        private RTCache _rt_cache = new(64, 64, false);

        public Material material;
        public PImage_Dll image;
        private GameObject _cameraObj;

        [System.NonSerialized] private RectTransform _rectTransform;
        [System.NonSerialized] private RenderTexture _renderTexture;
        private PortraitSetting_Dll _setting;
        private int _uniqueId;

        public RectTransform rectTransform => _rectTransform;
        public RenderTexture renderTexture => _renderTexture;
        public Camera renderCamera { get; private set; }
        public Transform space { get; private set; }

        public PortraitSetting_Dll cameraSetting
        {
            get => _setting;
            // The projection is recomputed only when a different setting is assigned.
            set
            {
                if (_setting != value)
                {
                    _setting = value;
                    UpdateCameraProjection();
                }
            }
        }

        protected override void Awake()
        {
            _uniqueId = count++;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The rect transform is cached once because build_texture and subclasses read it.
            if (!_rectTransform)
                _rectTransform = GetComponent<RectTransform>();
            build_container();
            UpdateCameraProjection();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            // Size changes while inactive are ignored, since OnEnable rebuilds anyway.
            if (!isActiveAndEnabled)
                return;
            build_texture();
        }

        private void build_container()
        {
            if (!space)
            {
                var o = new GameObject("__RT_PORTRAIT_SPACE__");
                // These hide flags keep runtime objects out of saved scenes and builds.
                o.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
                space = o.transform;
                var pool = GameObjectUtils.longLiveObject;
                space.SetParent(pool ? pool.transform : null, false);
                // Each instance sits 1000 units per id along every axis: id 2 lands at (-2000,
                // -2000, -2000), which keeps separate spaces apart.
                space.position = Vector3.one * 1000 * -_uniqueId;

                _cameraObj = new GameObject("__RT_PORTRAIT_SPACE_CAMERA__");
                _cameraObj.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
                _cameraObj.transform.SetParent(space.transform, false);
                renderCamera = _cameraObj.AddComponent<Camera>();
                renderCamera.allowHDR = false;
                renderCamera.allowMSAA = false;
                renderCamera.clearFlags = CameraClearFlags.SolidColor;
                renderCamera.backgroundColor = new Color(0, 0, 0, 0);
            }

            renderCamera.enabled = true;
            build_texture();
        }

        private void build_texture()
        {
            if (!renderCamera || !_rectTransform)
                return;

            var rt = _rectTransform.rect;
            var rt_cache = new RTCache(rt.size, renderCamera.allowHDR);
            // Reallocates only when the size or HDR flag changed or the old texture is gone, so
            // repeated size callbacks with the same rect cost nothing.
            if (rt_cache != _rt_cache || !_renderTexture)
            {
                _rt_cache = rt_cache;
                release_texture();
                _renderTexture = new RenderTexture(rt_cache.w, rt_cache.h, 16,
                    rt_cache.hdr ? RenderTextureFormat.ARGB32 : RenderTextureFormat.ARGBHalf,
                    RenderTextureReadWrite.Default)
                {
                    hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild,
                    name = "__RT_PORTRAIT_RENDER_TEXTURE__"
                };
                renderCamera.targetTexture = _renderTexture;
                UpdateCameraProjection();
                // The texture is written into the assigned material itself, not a copy, so every
                // user of that material sees it.
                material.SetTexture("_MainTex", _renderTexture);
                if (image)
                {
                    image.material = material;
                    image.SetMaterialDirty();
                }
            }
        }

        private void release_texture()
        {
            if (_renderTexture)
            {
                // The camera's target is detached before the texture is destroyed.
                if (renderCamera)
                    renderCamera.targetTexture = null;
                Object.DestroyImmediate(_renderTexture);
                _renderTexture = null;
            }
        }

        private void clear_renderer()
        {
            release_texture();

            if (space)
            {
                // Each pass takes the first child, so the loop ends only as each child leaves
                // space; the camera is destroyed and any other child is handed back to
                // GameObjectPool.
                while (space.childCount > 0)
                {
                    var c = space.GetChild(0).gameObject;
                    if (c == _cameraObj)
                        Object.DestroyImmediate(c);
                    else
                        GameObjectPool.Back(c);
                }

                Object.DestroyImmediate(space.gameObject);
                space = null;
            }

            _cameraObj = null;
            renderCamera = null;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            clear_renderer();
        }

        protected override void OnDestroy()
        {
            clear_renderer();
            base.OnDestroy();
        }

        protected abstract void UpdateCameraProjection();
    }
}
