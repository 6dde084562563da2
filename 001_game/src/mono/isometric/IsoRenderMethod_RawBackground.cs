/*
 * Draws the layers in the setting's mask through a hidden second camera into a screen-sized render
 * texture, then shows that texture on a ground-plane mesh using the replacement shader.
 * IsoRenderQueue_Dll creates it, calls Render every pre-render, and calls Dispose on destroy.
 * Render tears everything down when the setting's graphic level exceeds the current quality.
 * Otherwise it runs init_renderer once (guarded by _renderReady) and then do_render. do_render
 * reallocates the texture on screen resize, grows the mesh when the area grows, places the plane,
 * and renders the hidden camera with any active fog.
 */
namespace game.mono.isometric {
    using System.Collections.Generic;
    using cam;
    using scene;
    using pure.utils;
    using pure.utils.material;
    using pure.utils.mathTools;
    using pure.utils.mesh;
    using pure.utils.task;
    using mono;
    using UnityEngine;
    using UnityEngine.Rendering;

    internal class IsoRenderMethod_RawBackground {
        /// <summary>
        /// Scratch list shared by all instances for fog component lookups.
        /// </summary>
        private static List<FogSetting_Dll> h_fogs = new List<FogSetting_Dll>();
        private RenderTexture _texture;
        private Camera _rawCamera;
        private IsoCameraSetting_Dll _camSetting;
        private MeshFilter _filter;
        private MeshRenderer _renderer;
        private Material _material;
        private Mesh _mesh;
        private Vector2 _meshSize;
        private Shader _replaceShader;
        /// <summary>
        /// True while the main camera's mask is stripped and the helper objects are in use;
        /// clearing it makes the next Render run init_renderer again.
        /// </summary>
        private bool _renderReady;
        private IsoRenderQueue_Dll.RenderSetting _setting;
        private Transform _transform;

        private IsoRenderQueue_Dll.GraphicLevel graphicLevel {
            get { return this._setting.graphicLevel; }
        }

        private int renderQueue {
            get { return _setting.renderQueue; }
        }

        private int mask {
            get { return _setting.mask; }
        }

        private CompareFunction ztest {
            get { return _setting.zTest; }
        }

        private DepthTextureMode depthMode {
            get { return _setting.depthMode; }
        }

        private bool cutoff {
            get { return _setting.cutoff; }
        }

        private float cutThreshold {
            get { return _setting.cutThreshold; }
        }

        internal IsoRenderMethod_RawBackground(IsoRenderQueue_Dll queue, IsoRenderQueue_Dll.RenderSetting set) {
            this._setting = set;
            this._camSetting = queue.GetComponent<IsoCameraSetting_Dll>();
            this._transform = queue.transform;
        }

        private void init_renderer(Camera main) {
            if (_renderReady) return;
            _renderReady = true;

            if (!_replaceShader) {
                _replaceShader = _setting.shader;
                if (pure.assetdb.AssetUtils.isGameMode && _replaceShader) {
                    _replaceShader = Shader.Find(_replaceShader.name);
                }
            }

            // The main camera stops drawing the masked layers, which now reach the screen only
            // through the plane; clear_renderer adds them back.
            main.cullingMask = main.cullingMask & ~mask;
            if (!_rawCamera) {
                var go = new GameObject("__RAW_BACKGROUND_CAMERA__");
                go.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
                _rawCamera = go.AddComponent<Camera>();
                // Disabled, so it renders only when do_render calls Render explicitly.
                _rawCamera.enabled = false;
                _rawCamera.CopyFrom(main);
                _rawCamera.cullingMask = mask;
                _rawCamera.depthTextureMode = depthMode;
                // Cleared to fully transparent black, so areas without geometry stay transparent
                // in the texture.
                _rawCamera.backgroundColor = new Color(0, 0, 0, 0);
                go.transform.SetParent(_transform, false);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
            }


            if (!_filter) {
                var go = new GameObject("__REPLACE_BACKGROUND_PLANE__");
                go.hideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;

                go.transform.SetParent(_transform, false);
                go.transform.position = Vector3.zero;
                go.transform.rotation = Quaternion.identity;
                _filter = go.AddComponent<MeshFilter>();
                _renderer = go.AddComponent<MeshRenderer>();
                _renderer.shadowCastingMode = ShadowCastingMode.Off;

                // The material is created together with the plane, so a cleared plane also gets a
                // fresh material on the next init. The texture is bound later in do_render.
                _material = new Material(_replaceShader);
                _material.EnableKeyword("SAMPLE_SCREEN");
                _material.SetInt(ShaderProperty.ZTest, (int) ztest);
                _material.renderQueue = renderQueue;
                _renderer.sharedMaterial = _material;

                if (cutoff) {
                    _material.EnableKeyword("CUT_OFF");
                    _material.SetFloat(ShaderProperty.CutThreshold, cutThreshold);
                }
                else {
                    _material.DisableKeyword("CUT_OFF");
                }
            }
        }

        /// <summary>
        /// Needs reallocation when there is no texture or the screen size changed.
        /// </summary>
        private bool is_texture_dirty() {
            if (!_texture)
                return true;
            if (_texture.width != Screen.width || _texture.height != Screen.height) {
                return true;
            }

            return false;
        }

        internal void Render(Camera cam) {
            // The enum is compared as an int: Fastest 0, Fast 1, Simple 2, Good 3. Example: Simple
            // runs only when qualityLevel is at least 2.
            if ((int) graphicLevel > SceneManager.qualityLevel) {
                this.clear_renderer(cam);
                _renderReady = false;
                return;
            }
            
            this.init_renderer(cam);
            this.do_render(cam);
        }

        private void do_render(Camera cam) {
            if (is_texture_dirty()) {
                if (_texture) {
                    RenderTexture.ReleaseTemporary(_texture);
                }

                // ARGBHalf is chosen only when the camera has HDR off and the device supports it;
                // otherwise ARGB32 is used.
                var rft = !cam.allowHDR && SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf)
                    ? RenderTextureFormat.ARGBHalf
                    : RenderTextureFormat.ARGB32;
                // A 16-bit depth buffer is allocated only when a depth texture mode is requested.
                var depth = depthMode == DepthTextureMode.None ? 0 : 16;
                _texture = RenderTexture.GetTemporary(Screen.width, Screen.height, depth, rft);
                _texture.antiAliasing = 4;
                _rawCamera.targetTexture = _texture;
                _material.SetTexture(ShaderProperty.MainTex, _texture);
                // Also published as a global texture, so any shader can sample the raw background.
                Shader.SetGlobalTexture(ShaderProperty.RawBackgroundGrab, _texture);
            }

            this.build_mesh();
            // Matches the main camera's zoom every frame, so the texture lines up with the screen.
            _rawCamera.orthographicSize = cam.orthographicSize;

            // Fog is switched on only around the hidden camera's render.
            var fog = this.get_fog();
            if (fog) fog.EnableSetting();
            _rawCamera.Render();
            if (fog) fog.DisableSetting();
        }

        /// <summary>
        /// Scans from the last component to the first and returns the last active fog, or null.
        /// </summary>
        private FogSetting_Dll get_fog() {
            h_fogs.Clear();
            _transform.GetComponents(h_fogs);

            for (int i = h_fogs.Count; --i >= 0;) {
                if (h_fogs[i].activate) {
                    return h_fogs[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Triggers only when the area grows past the stored size; a shrinking area keeps the
        /// larger mesh. Example: a stored 20×12 with an area of 22×12 triggers a rebuild.
        /// </summary>
        private bool is_mesh_dirty(Rect rect) {
            if (!_mesh)
                return true;
            var wdt = rect.width - this._meshSize.x;
            var hit = rect.height - this._meshSize.y;
            if (wdt > 0 || hit > 0) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing unless initialised. With a null camera the main camera's mask is not
        /// restored. Everything else it owns is released.
        /// </summary>
        private void clear_renderer(Camera main) {
            if (_renderReady) {
                _renderReady = false;
                if (main)
                    main.cullingMask = main.cullingMask | mask;
                if (_mesh) {
                    UnityEngine.Object.DestroyImmediate(_mesh);
                    _mesh = null;
                }

                if (_filter) {
                    UnityEngine.Object.DestroyImmediate(_filter.gameObject);
                    _filter = null;
                    _renderer = null;
                }

                if (_texture) {
                    RenderTexture.ReleaseTemporary(_texture);

                    _texture = null;
                }

                if (_material) {
                    UnityEngine.Object.DestroyImmediate(_material);
                }
            }
        }

        /// <summary>
        /// The stored size is that of the extended rect, and is_mesh_dirty compares later areas
        /// against it.
        /// </summary>
        private void build_mesh() {
            var area = this._camSetting.renderArea;

            if (is_mesh_dirty(area)) {
                if (_mesh)
                    UnityEngine.Object.DestroyImmediate(_mesh);
                var rect = area.Extend(1, 1);
                _mesh = QuadGenerator.Generate(rect.width, rect.height, 16, 16, 0.002f);
                this._filter.mesh = _mesh;
                _meshSize = rect.size;
            }

            // Centres the plane where the camera's forward ray meets the y=0 plane. If the ray
            // misses, the camera's position is used.
            var center = this._transform.position;
            var forward = this._transform.forward;
            var ray = new Ray(center, forward);
            var plane = new Plane(Vector3.up, Vector3.zero);
            float f = 0;
            if (plane.Raycast(ray, out f)) {
                center = ray.GetPoint(f);
            }

            // Moves the plane's origin back by half the render area along x and z from that
            // centre.
            center.x -= area.width * 0.5f;
            center.z -= area.height * 0.5f;

            var filterTransform = _filter.transform;
            filterTransform.position = center;
            filterTransform.rotation = Quaternion.identity;
        }

        /// <summary>
        /// Passes no camera, so the culling mask is left as it is.
        /// </summary>
        internal void Dispose() {
            this.clear_renderer(null);
        }
    }
}
