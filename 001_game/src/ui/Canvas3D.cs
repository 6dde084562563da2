/*
 * Renders a 3D environment into a temporary render texture shown through a UI Image. Each canvas
 * takes its environment from a direct prefab reference or a stepwise asset load and keeps the
 * pooled instance at its own position and layer. Canvas3DManager hooks Canvas.willRenderCanvases,
 * numbers registered canvases 1, 2, 3 in registration order when the set changes, and calls Render
 * on each. Render steps any pending load, sizes the texture to the image, updates the projection,
 * calls Render on the Graphic3D items and, for OnDirty, draws the camera once per rebuild request.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;
using pure.utils.memory;
using pure.utils.debug;
using pure.refactor;
using pure.assetdb;
using System.ComponentModel;
using XLua;

namespace game.ui {

    public abstract class Canvas3D_Dll : UIBehaviour {
        /// <summary>
        /// Always leaves the environment camera enabled so it renders every frame; OnDirty disables
        /// it and renders it only when a rebuild was marked.
        /// </summary>
        public enum RenderPolicy {
            Always, OnDirty
        }

        public enum EnviormentSource {
            [Description("直接引用")]
            DirectRef,
            [Description("额外加载")]
            ExtraLoad,

        }

        public Image image;

        public bool autoLayer = true;
        public float scale = 5;
        public Vector2 center = Vector2.zero;

        public Material material;
        public LifeMode envLife;
        [EnumDescriptor]
        public EnviormentSource envSource;
        public bool instantLoad;
        public GameObject enviorment;

        [AssetPtr(typeof(GameObject))]
        public AssetPtr envAsset;

        public bool fixZeroPosition = false;

        public RenderPolicy renderPolicy = RenderPolicy.Always;

        [SerializeField, HideInInspector]
        RectTransform _rectTransform;
        [System.NonSerialized]
        Transform _space;
        [System.NonSerialized]
        Camera _camera;
        [System.NonSerialized]
        Light _light;
        [System.NonSerialized]
        RenderTexture _renderTexture;
        public int order = -1;
        /// <summary>
        /// Size and HDR key of the current texture; build_texture makes a new texture when the key
        /// changes.
        /// </summary>
        RTCache _rexs = new RTCache(64, 64, false);

        readonly System.Collections.Generic.HashSet<Graphic3D> _graphics = new System.Collections.Generic.HashSet<Graphic3D>();

        [System.NonSerialized]
        public Rect frustm;
        [System.NonSerialized]
        public Rect screen;
        SpaceExtra_Dll _extra;

        Material _material;

        /// <summary>
        /// Set by MarkRebuild and cleared by call_render; only the OnDirty policy acts on it.
        /// </summary>
        bool _rebuild = false;
        /// <summary>
        /// Pending environment load, advanced one step per Render call.
        /// </summary>
        System.Collections.IEnumerator _loading;

        /// <summary>
        /// Holds a layer index, not a bit mask. With autoLayer it is 32 - order floored at 20, so
        /// order 1 gives 31, order 5 gives 27, and order 12 and above give 20; otherwise it is the
        /// environment's layer, or 0 without one.
        /// </summary>
        public int cullMask
        {
            get
            {
                if (!autoLayer) {
                    if (!enviorment) {
                        return 0;
                    }
                    return enviorment.layer;
                }
                return Mathf.Max(32 - order, 20);
            }
        }
        public Camera cam => _camera;
        public Transform space => _space;

        internal void Add(Graphic3D grp)
        {
            _graphics.Add(grp);
        }

        internal void Remove(Graphic3D grp)
        {
            _graphics.Remove(grp);
        }

        /// <summary>
        /// Camera and light are set to cull only that layer, and every registered graphic is told
        /// the new layer.
        /// </summary>
        void on_order_change()
        {
            if (!autoLayer) {
                return;
            }

            var mask = cullMask;
            if (_camera) {
                _camera.cullingMask = 1 << mask;
            }
            if (_light) {
                _light.cullingMask = 1 << mask;
            }
            foreach (var g in _graphics) {
                g.OnOrderChange(mask);
            }
        }

        internal void SetOrder(int v)
        {
            if (order != v) {
                order = v;
                update_space_position();
                on_order_change();
            }
        }

        private void update_space_position()
        {
            if (_space) {
                // Each order gets its own spot on the diagonal: order 1 sits at (-200, -200,
                // -200), order 2 at (-300, -300, -300); fixZeroPosition keeps the environment at
                // the origin.
                _space.transform.position = fixZeroPosition ? Vector3.zero : (Vector3.one * (1 + order) * -100);
            }
        }

        protected override void OnEnable()
        {
            if (!_rectTransform) {
                _rectTransform = GetComponent<RectTransform>();
            }
            if (image) {
                image.enabled = true;
            }
            // The material copy is per canvas and kept across enable cycles until OnDestroy.
            if (!_material) {
                _material = new Material(material) {
                    hideFlags = HideFlags.DontSave,
                    name = "__CANVAS_3D_MATERIAL__" + name
                };
            }
            // Order stays -1 until the manager sorts this canvas after registration.
            order = -1;
            if (envSource == EnviormentSource.DirectRef) {
                build_direct_ref();
            } else {
                _loading = load_asset();
            }
            // On the asset path no camera exists yet, so this returns early and the texture is
            // built during Render once the load ends.
            build_texture();
            _rebuild = true;
            Canvas3DManager.RegisterCanvas(this);
        }


        public void MarkRebuild()
        {
            _rebuild = true;
        }

        internal void Render()
        {
            // The load is stepped once per call; the call on which it finishes already goes on to
            // render.
            if (_loading != null) {
                if (!_loading.MoveNext()) {
                    _loading = null;
                }
            }
            if (_loading == null) {
                if (_extra) {
                    _extra.Render();
                }
                // Position and texture come first, then prev_render refreshes bounds and
                // projection, then call_render draws.
                update_space_position();
                build_texture();
                prev_render();
                call_render();
            }
        }

        void call_render()
        {
            // Each rebuild request yields at most one manual render, and only under OnDirty with a
            // camera.
            if (_rebuild) {
                _rebuild = false;
                if (renderPolicy == RenderPolicy.OnDirty && _camera) {
                    _camera.Render();
                }
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Resets the cached key to its initial 64x64 value, then releases the texture, the
            // pooled environment and the registration; any pending load is dropped.
            _rexs = new RTCache(64, 64, false);
            release_texture();
            release_enviorment();
            Canvas3DManager.RemoveCanvas(this);
            order = -1;
            _loading = null;
        }

        /// <summary>
        /// Lets the extra leave, returns the environment to the pool and detaches the texture from
        /// the camera before dropping the references.
        /// </summary>
        private void release_enviorment()
        {
            if (_extra) {
                _extra.OnExit();
                _extra = null;
            }
            if (_space) {
                GameObjectPool.Back(_space.gameObject);
                _space = null;
            }
            if (_camera) {
                _camera.targetTexture = null;
            }
            _camera = null;
            _light = null;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_material) {
                DestroyImmediate(_material);
                _material = null;
            }
        }

        /// <summary>
        /// Skipped until an environment camera exists. Screen bounds of the image and the frustum
        /// for the current texture size are refreshed before the graphics render.
        /// </summary>
        private void prev_render()
        {
            if (!_camera) {
                return;
            }
            screen = pure.ui.RectTransformExtensions.GetScreenBounds(image.rectTransform);
            frustm = calc_frustum(_camera, new Vector2(_renderTexture.width, _renderTexture.height));
            foreach (var g in _graphics) {
                g.Render();
            }
            update_project();
        }

        /// <summary>
        /// Casts from the world origin along the direction of the camera's ray through vp onto the
        /// plane z = vp.z; if the ray misses that plane, vp itself is returned.
        /// </summary>
        static Vector3 raycast_point(Camera cam, Vector3 vp)
        {
            var ray = cam.ScreenPointToRay(vp);
            ray.origin = Vector3.zero;

            Vector3 offset = new Vector3(0, 0, vp.z);
            var w = new Plane(Vector3.back, offset);
            float distance = 0;
            if (w.Raycast(ray, out distance)) {
                return ray.GetPoint(distance);
            }
            return vp;
        }

        /// <summary>
        /// Halves the texture size and casts the four corners at the depth that cancels the
        /// camera's local z, then returns their bounding rect; a 256x128 texture gives corners at
        /// (±128, ±64). The corners are written into the shared VectorMath.verts array.
        /// </summary>
        static Rect calc_frustum(Camera cam, Vector2 viewport)
        {
            var vv = pure.utils.mathTools.VectorMath.verts;
            float offset = 0 - cam.transform.localPosition.z;

            viewport *= 0.5f;

            vv[0] = raycast_point(cam, new Vector3(-viewport.x, -viewport.y, offset));
            vv[1] = raycast_point(cam, new Vector3(-viewport.x, viewport.y, offset));
            vv[2] = raycast_point(cam, new Vector3(viewport.x, viewport.y, offset));
            vv[3] = raycast_point(cam, new Vector3(viewport.x, -viewport.y, offset));

            return pure.utils.mathTools.RectMath2F.CaculateBoundary(vv);
        }

        /// <summary>
        /// Throws when no prefab is set. A pooled instance is taken only when none is held; the
        /// held one is then activated.
        /// </summary>
        private void build_direct_ref()
        {
            if (!enviorment) {
                throw new System.Exception("enviorment is nil");
            }

            if (!_space) {
                var go = GameObjectPool.Get(enviorment, envLife);
                setup_enviroment(go);
            }

            GameObjectUtils.SetActive(_space.gameObject, true);
        }

        /// <summary>
        /// Steps the loader with one yield per step; instantLoad selects Read instead of Load. If
        /// no prefab results, an error is logged and no environment is set, so the canvas then
        /// draws nothing.
        /// </summary>
        private System.Collections.IEnumerator load_asset()
        {
            if (!_space) {
                PrefabLoader loader = new PrefabLoader();
                var iter = instantLoad ? loader.Read((string)envAsset) : loader.Load((string)envAsset);
                while (iter.MoveNext()) {
                    yield return null;
                }

                if (!loader.prefab) {
                    GlobalLogger.Error($"load {envAsset} fail");
                    yield break;
                }

                var go = GameObjectPool.Get(loader.prefab, envLife);
                go.GetComponent<GameObjectPoolInfo>().autoLayer = false;
                setup_enviroment(go);
            }

            GameObjectUtils.SetActive(_space.gameObject, true);
        }

        /// <summary>
        /// Parents the instance under the long-lived object and takes its first child camera and
        /// light. The camera gets no depth texture or MSAA and stays enabled only for the Always
        /// policy; layers are applied and a rebuild is marked.
        /// </summary>
        private void setup_enviroment(GameObject go)
        {
            go.transform.SetParent(GameObjectUtils.longLiveObject.transform, false);
            go.hideFlags = HideFlags.DontSave;
            go.name = "__RT_SPACE__" + go.name + "_" + name + "__";
            _space = go.transform;
            _camera = go.GetComponentInChildren<Camera>();
            _camera.depthTextureMode = DepthTextureMode.None;
            _camera.allowMSAA = false;
            // The texture may not exist yet; build_texture assigns it later.
            _camera.targetTexture = _renderTexture;
            _light = go.GetComponentInChildren<Light>();

            _camera.enabled = renderPolicy != RenderPolicy.OnDirty;

            _extra = go.GetComponent<SpaceExtra_Dll>();
            if (_extra) {
                _extra.OnEnter();
            }
            on_order_change();
            if (image) {
                image.SetAllDirty();
            }
            MarkRebuild();
        }

        private void build_texture()
        {
            if (!_camera || !_rectTransform) {
                return;
            }
            // A new texture is made when the image size or the camera's HDR flag changes, or when
            // none exists; the old one is released first, and the material and image are pointed
            // at the new one.
            var rect = image.rectTransform.rect;
            var rs = new RTCache(rect.size, _camera.allowHDR);
            if (rs != _rexs || !_renderTexture) {
                _rexs = rs;
                release_texture();
                _renderTexture = create_texture(rs);
                _renderTexture.name = "__RT_SPACE_RENDER_TEXTURE__";
                _camera.targetTexture = _renderTexture;
                update_project();
                _material.SetTexture("_MainTex", _renderTexture);
                if (image) {
                    image.material = _material;
                    image.SetMaterialDirty();
                }
                MarkRebuild();
            }
        }

        static RenderTexture create_texture(in RTCache cache)
        {
            var fmt = !cache.hdr ? RenderTextureFormat.ARGBHalf : RenderTextureFormat.ARGB32;
            // Borrowed from the temporary pool with a 16-bit depth buffer and handed back through
            // ReleaseTemporary.
            return RenderTexture.GetTemporary(cache.w, cache.h, 16, fmt);
        }

        static void release_texture(RenderTexture r)
        {
            RenderTexture.ReleaseTemporary(r);
        }

        private void release_texture()
        {
            // The camera is detached before the texture goes back to the pool.
            if (_renderTexture) {
                if (_camera) {
                    _camera.targetTexture = null;
                }

                release_texture(_renderTexture);
                _renderTexture = null;
            }
        }

        private void update_project()
        {
            // Aspect follows the texture, so 256x128 gives 2, and is reset only when off by more
            // than 0.0001. The off-center projection from center is assigned only when the matrix
            // differs, so unchanged frames mark no rebuild.
            if (_camera && _renderTexture) {
                var aspect = (float)_renderTexture.width / _renderTexture.height;
                if (Mathf.Abs(aspect - _camera.aspect) > 0.0001f) {
                    _camera.aspect = aspect;
                    MarkRebuild();
                }

                pure.utils.mathTools.Perspective_LH.Offset(_camera.fieldOfView, _camera.aspect, _camera.nearClipPlane, _camera.farClipPlane, center, out var mx);
                if (_camera.projectionMatrix != mx) {
                    _camera.projectionMatrix = mx;
                    MarkRebuild();
                }
            }
        }
    }

    internal static class Canvas3DManager
    {
        private readonly static System.Collections.Generic.List<Canvas3D_Dll> m_canvas;
        static bool s_order_dirty;
        static Canvas3DManager()
        {
            m_canvas = new System.Collections.Generic.List<Canvas3D_Dll>();
            Canvas.willRenderCanvases += on_ui_render;
        }
        /// <summary>
        /// Runs only after a register or remove; canvases are numbered from 1, so three canvases
        /// get 1, 2 and 3.
        /// </summary>
        static void sort_canavs()
        {
            if (!s_order_dirty) {
                return;
            }

            s_order_dirty = false;
            int order = 1;
            foreach (var c in m_canvas) {
                c.SetOrder(order++);
            }
        }
        static void on_ui_render()
        {
            sort_canavs();
            foreach (var c in m_canvas) {
                c.Render();
            }
        }

        internal static void RegisterCanvas(Canvas3D_Dll c)
        {
            // Duplicates are ignored, so each canvas holds one slot.
            if (!m_canvas.Contains(c)) {
                m_canvas.Add(c);
                s_order_dirty = true;
            }
        }

        internal static void RemoveCanvas(Canvas3D_Dll c)
        {
            if (m_canvas.Remove(c)) {
                s_order_dirty = true;
            }
        }
    }
}
