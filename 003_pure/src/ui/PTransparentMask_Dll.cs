/*
 * Masks an image through a second sprite. On enable it gives the sibling IImage a runtime material
 * built from the Pure/UI/UIMask shader, binds the mask sprite and the image's own sprite to it
 * (each with an optional ETC1 alpha texture), and passes offset and scale as one vector. As a mesh
 * modifier it writes the mask sprite's outer UVs into uv1 of the image quad, which the canvas must
 * carry through its TexCoord1 channel. OnDisable takes the material back off the image and
 * OnDestroy destroys it.
 */
using pure.assetdb;
using pure.utils;
using pure.utils.debug;
using pure.utils.material;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Sprites;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace pure.ui
{
    [RequireComponent(typeof(IImage))]
    [ExecuteInEditMode]
    public abstract class PTransparentMask_Dll : UIBehaviour, IMeshModifier
    {
        /// <summary>
        /// Mask sprite; its texture is bound to _Mask and its UVs go into uv1.
        /// </summary>
        public Sprite sprite;
        
        public Vector2 offset = Vector2.zero;
        public Vector2 scale = Vector2.one;

        IImage _image;
        [SerializeField]
        Shader _default;
        [System.NonSerialized]
        Material _material;
        [System.NonSerialized]
        Sprite _prev;
        Canvas _canvas;

        /// <summary>
        /// Rebinds the serialized shader to the one found under the same name, only when a shader
        /// is assigned.
        /// </summary>
        public void InitShader()
        {
            if (_default)
            {
                _default = Shader.Find(_default.name);
            }
        }

        protected override void OnEnable()
        {
            if (_image == null)
                _image = GetComponent<IImage>();
            if (!_default)
                _default = Shader.Find("Pure/UI/UIMask");
            // In play mode with game mode set, the shader is always looked up by name, replacing
            // any serialized reference.
            if (Application.isPlaying && AssetUtils.isGameMode)
            {
                _default = Shader.Find("Pure/UI/UIMask");
            }
            // The material is created once and kept across disable and enable; only OnDestroy
            // frees it.
            if (!_material)
                _material = new Material(_default){
                    name = "__TRANSPARNET_MASK_RUNTIME__"
                };
            if (_image != null)
            {
                _image.material = _material;
                _image.SetMaterialDirty();
            }
            // Clearing _prev forces update_offset_scale to rebind both sprites to the material.
            _prev = null;
            update_offset_scale();
        }

        protected override void OnDidApplyAnimationProperties()
        {
            update_offset_scale();
        }

        void update_offset_scale()
        {
            if (_image != null && _image.sprite)
            {
                var spr = _image.sprite;
                // Textures and keywords are rebound only when the image's sprite differs from
                // _prev; offset and scale are pushed on every call, including after animation
                // updates.
                if (_prev != spr)
                {
                    set_material(_material, sprite, "_Mask", "_AlphaMask", "MASK_ETC1");
                    set_material(_material, spr, "_MainTex", "_AlphaTex", "SPRITE_ETC1");
                    _prev = spr;
                }
                Vector4 uv;
                uv = new Vector4(offset.x,offset.y,scale.x,scale.y);
                _material.SetVector(ShaderProperty.Offset,uv);

                check_texcorrds1();
            }
        }

        void check_texcorrds1()
        {
            if (!Application.isPlaying)
            {
                if(!_canvas)
                    _canvas = GetComponentInParent<Canvas>();
                // Editor-only check, because the uv1 values written in ModifyMesh do not reach the
                // shader unless the canvas passes TexCoord1.
                if (_canvas && 0 ==(_canvas.additionalShaderChannels & AdditionalCanvasShaderChannels.TexCoord1))
                {
                    Debug.LogError($"{name} 的 Canvas {_canvas.name} 不支持 Texcorrd1");
                }
            }
        }

        /// <summary>
        /// Binds a sprite's texture to clip and its alpha-split texture to alpha, enabling keyword
        /// only when that split texture exists; a null sprite clears both textures and disables the
        /// keyword.
        /// </summary>
        static void set_material(Material mat, Sprite spr, string clip, string alpha,string keyword)
        {
            if (!spr)
            {
                mat.SetTexture(clip, null);
                mat.SetTexture(alpha, null);
                mat.DisableKeyword(keyword);
                return;
            }

            mat.SetTexture(clip, spr.texture);
            if (spr.associatedAlphaSplitTexture)
            {
                mat.SetTexture(alpha, spr.associatedAlphaSplitTexture);
                mat.EnableKeyword(keyword);
            }
            else
            {
                mat.SetTexture(alpha, null);
                mat.DisableKeyword(keyword);
            }
        }

        protected override void OnDisable()
        {
            if (_image != null)
                _image.material = null;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_material)
                GameObjectUtils.DestroyImmediate(_material);
        }

        void IMeshModifier.ModifyMesh(Mesh mesh)
        {
        }

        void IMeshModifier.ModifyMesh(VertexHelper verts)
        {
            // Only a plain four-vertex quad is handled; any other mesh is logged and left
            // unchanged.
            if (verts.currentVertCount != 4)
            {
                Debug.LogError($"Modify Mesh Error: vercount={verts.currentVertCount}");
                return;
            }
            if (!sprite)
            {
                Debug.LogError($"{GameObjectUtils.GetFullPath(transform)} has no sprite");
                return;
            }
            try
            {
                var outer = DataUtility.GetOuterUV(sprite);
                var uvs = VectorMath.uvs;
                // The corner order bottom-left, top-left, top-right, bottom-right pairs each
                // vertex index with the mask UV at the same corner.
                uvs[0] = new Vector2(outer.x, outer.y);
                uvs[1] = new Vector2(outer.x, outer.w);
                uvs[2] = new Vector2(outer.z, outer.w);
                uvs[3] = new Vector2(outer.z, outer.y);
                UIVertex vertex = new UIVertex();
                for (int i = 0; i < 4; i++)
                {
                    verts.PopulateUIVertex(ref vertex, i);
                    vertex.uv1 = uvs[i];
                    verts.SetUIVertex(vertex, i);
                }
            }
            catch (System.Exception e)
            {
                GlobalLogger.Error(GameObjectUtils.GetFullPath(transform) + " Modify Error:\r\n" + e.Message);
            }
        }
    }
}
