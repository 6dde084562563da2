using pure.assetdb;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace pure.ui
{
    /// <summary>
    /// Sets blend factors and render queue on the image's material, and picks the additive shader
    /// or its ETC1 variant.
    /// </summary>
    [RequireComponent(typeof(IImage))]
    public abstract class PImageBlendMode_Dll : UIBehaviour, IMaterialModifier
    {
        public BlendMode src = BlendMode.SrcAlpha;
        public BlendMode dest = BlendMode.OneMinusSrcAlpha;
        public int renderQueue = 3000;

        private IImage _image;

        [SerializeField] private Shader _default;
        [SerializeField] private Shader _etc1;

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
        protected override void OnEnable()
        {
            if (_image == null) { _image = GetComponent<IImage>(); }

            if (!_default) _default = Shader.Find("Pure/UI/Additive");
            if (!_etc1) _etc1 = Shader.Find("Pure/UI/AdditiveETC1");
            // In game mode the serialized shaders are always replaced by a fresh lookup.
            if (Application.isPlaying && AssetUtils.isGameMode) {
                _default = Shader.Find("Pure/UI/Additive");
                _etc1 = Shader.Find("Pure/UI/AdditiveETC1");
            }
        }

        public Material GetModifiedMaterial(Material baseMaterial)
        {
            if (_image == null) { return null; }
            // Writes straight into the material passed in, not into a copy.
            baseMaterial.SetInt(utils.material.ShaderProperty.Source, (int) src);
            baseMaterial.SetInt(utils.material.ShaderProperty.Dest, (int) dest);
            baseMaterial.renderQueue = renderQueue;
            var sp = _image.sprite;
            // Shader and textures change only when the sprite differs from the last one seen here.
            if (sp != _sprite) {
                _sprite = sp;
                // A sprite with a split alpha texture needs the ETC1 variant, fed both the color
                // and alpha textures.
                if (_sprite && _sprite.associatedAlphaSplitTexture) {
                    baseMaterial.shader = GetETC1();
                    baseMaterial.mainTexture = _sprite.texture;                    
                    baseMaterial.SetTexture(utils.material.ShaderProperty.AlphaTex, _sprite.associatedAlphaSplitTexture);
                } else {
                    baseMaterial.shader = GetNormal();  
                }
            }

            return baseMaterial;
        }
    }
}
