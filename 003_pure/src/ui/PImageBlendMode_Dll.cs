/*
 * Applies a custom source and destination blend mode and render queue to an image's material
 * through Unity's IMaterialModifier hook. GetModifiedMaterial keeps one private copy per base
 * material and writes the blend settings into it on every call. It picks an additive shader or its
 * ETC1 variant depending on whether the image's sprite has a separate alpha texture. The copy is
 * destroyed along with the component.
 */
using pure.assetdb;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace pure.ui
{
    [RequireComponent(typeof(IImage))]
    public abstract class PImageBlendMode_Dll : UIBehaviour, IMaterialModifier
    {
        /// <summary>
        /// The defaults are ordinary alpha blending, and 3000 is Unity's transparent render queue.
        /// </summary>
        public BlendMode src = BlendMode.SrcAlpha;
        public BlendMode dest = BlendMode.OneMinusSrcAlpha;
        public int renderQueue = 3000;

        private IImage _image;

        [SerializeField] private Shader _default;
        [SerializeField] private Shader _etc1;

        /// <summary>
        /// The shader is looked up by name only when no reference is set, and the result is cached
        /// in the serialized field.
        /// </summary>
        private Shader GetNormal()
        {
            if (!_default) _default = Shader.Find("Pure/UI/Additive");
            return _default;
        }

        private Shader GetETC1()
        {
            if (!_etc1) _etc1 = Shader.Find("Pure/UI/AdditiveETC1");
            return _etc1;
        }

        private Sprite _sprite;
        private Material _material;
        private Material _baseMaterial;

        protected override void OnDestroy()
        {
            if (_material) DestroyImmediate(_material);
            base.OnDestroy();
        }

        protected override void OnEnable()
        {
            if (_image == null) { _image = GetComponent<IImage>(); }

            if (!_default) _default = Shader.Find("Pure/UI/Additive");
            if (!_etc1) _etc1 = Shader.Find("Pure/UI/AdditiveETC1");
            // When playing in game mode the shaders are always looked up by name, replacing any
            // serialized references.
            if (Application.isPlaying && AssetUtils.isGameMode) {
                _default = Shader.Find("Pure/UI/Additive");
                _etc1 = Shader.Find("Pure/UI/AdditiveETC1");
            }
        }

        public Material GetModifiedMaterial(Material baseMaterial)
        {
            // _image is only found in OnEnable; without it no material is returned.
            if (_image == null) { return null; }
            // Writes into a private copy of the material passed in.
            var fresh = _material == null || _baseMaterial != baseMaterial;
            // Destroys the copy made for a previous base material before copying the new one, so
            // at most one copy is held.
            if (fresh) {
                if (_material) DestroyImmediate(_material);
                _material = new Material(baseMaterial);
                _baseMaterial = baseMaterial;
            }
            _material.SetInt(utils.material.ShaderProperty.Source, (int) src);
            _material.SetInt(utils.material.ShaderProperty.Dest, (int) dest);
            _material.renderQueue = renderQueue;
            var sp = _image.sprite;
            // Shader and textures change only when the sprite or the base material differs from the last one seen here.
            if (sp != _sprite || fresh) {
                _sprite = sp;
                // The ETC1 shader gets the sprite's texture and split alpha texture; otherwise
                // only the shader changes and the copied base material's textures stay.
                if (_sprite && _sprite.associatedAlphaSplitTexture) {
                    _material.shader = GetETC1();
                    _material.mainTexture = _sprite.texture;                    
                    _material.SetTexture(utils.material.ShaderProperty.AlphaTex, _sprite.associatedAlphaSplitTexture);
                } else {
                    _material.shader = GetNormal();  
                }
            }

            return _material;
        }
    }
}
