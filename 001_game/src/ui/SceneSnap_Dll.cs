/*
 * Captures a single frame of the scene's main camera into a temporary render texture when enabled,
 * and shows it on image through a private copy of material. With no main camera, the background
 * image is shown instead. A hidden, disabled camera copies the main camera's settings and pose and
 * renders once; the texture is returned on disable, and the material and camera are destroyed on
 * destroy.
 */
using game.manager;
using JetBrains.Annotations;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using pure.utils.material;

namespace game.ui
{
    public abstract class SceneSnap_Dll : UIBehaviour
    {
        [PublicAPI] public Image image;
        [PublicAPI] public Image backgroud;
        [PublicAPI] public Material material;

        private Material _material;
        private RenderTexture _renderTexture;
        private RTCache _rtex;
        private Camera _camera;
        private Camera _source;

        protected override void OnEnable()
        {
            // The snapshot is taken once per enable and is not re-rendered afterward.
            _source = SceneCenter.mainCamera;
            if (!_source)
            {
                backgroud.enabled = true;
                image.enabled = false;
                return;
            }

            backgroud.enabled = false;
            image.enabled = true;
            make_camera();
            copy_camera();
            make_texture();
            _camera.targetTexture = _renderTexture;
            _camera.Render();
            image.SetAllDirty();
        }

        private void make_camera()
        {
            if (!_camera)
            {
                var o = new GameObject() {name = "__SNAP_TEXUTE___"};
                _camera = o.AddComponent<Camera>();
                // Disabled so that it renders only on the explicit Render call.
                _camera.enabled = false;
                o.hideFlags = HideFlags.DontSave;
                // Parented under the long-lived object and kept across scene loads, so later
                // enables reuse the same camera.
                o.transform.SetParent(GameObjectUtils.longLiveObject.transform, false);
                DontDestroyOnLoad(o);
            }
        }

        private void copy_camera()
        {
            _camera.CopyFrom(_source);
            _camera.cullingMask = _source.cullingMask;
            // After copying, the clear is forced to opaque black.
            _camera.clearFlags = CameraClearFlags.Color;
            _camera.backgroundColor = new Color(0, 0, 0, 1);
            _camera.transform.SetPositionAndRotation(_source.transform.position, _source.transform.rotation);
        }

        private void make_texture()
        {
            if (!_camera)
                return;

            var rt = image.rectTransform.rect;
            var rt_cache = new RTCache(rt.size, _camera.allowHDR);
            // A new texture is taken only when the size or HDR flag changed or none is held.
            if (rt_cache != _rtex || !_renderTexture)
            {
                _rtex = rt_cache;
                release_texture();
                var format = rt_cache.hdr ? RenderTextureFormat.ARGB32 : RenderTextureFormat.ARGBHalf;
                // A temporary texture with no depth buffer, 4x MSAA and memoryless color.
                _renderTexture = RenderTexture.GetTemporary(rt_cache.w, rt_cache.h, 0, format,
                    RenderTextureReadWrite.Default, 4, RenderTextureMemoryless.Color);
                _renderTexture.name = "__RT_SPACE_RENDER_TEXTURE__";
                _camera.targetTexture = _renderTexture;
                // The material copy is made once and reused, so the serialized material is never
                // altered.
                if (!_material)
                {
                    _material = new Material(material)
                    {
                        hideFlags = HideFlags.DontSave,
                        name = "__SNAP_MATERIAL__"
                    };
                }

                _material.SetTexture(ShaderProperty.MainTex, _renderTexture);
                if (image)
                {
                    image.material = _material;
                    image.SetMaterialDirty();
                }
            }
        }

        private void release_texture()
        {
            if (_renderTexture)
            {
                // Temporary textures go back to the pool rather than being destroyed.
                RenderTexture.ReleaseTemporary(_renderTexture);
                _renderTexture = null;
            }

            if (_camera)
            {
                _camera.targetTexture = null;
            }
        }


        protected override void OnDisable()
        {
            _source = null;
            // The snapshot is freed, and the next enable takes a new one.
            release_texture();
        }

        protected override void OnDestroy()
        {
            if (_renderTexture)
            {
                RenderTexture.ReleaseTemporary(_renderTexture);
            }

            _renderTexture = null;
            if (_material)
            {
                Object.DestroyImmediate(_material);
            }

            _material = null;
            if (_camera)
            {
                // Destroys the whole camera object, not just the component.
                Object.Destroy(_camera.gameObject);
            }

            _camera = null;
        }
    }
}
