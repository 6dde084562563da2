/*
 * Draws one UI mesh made of several textured quads, one per entry of an OversizeSprite_Dll asset,
 * each placed by its pixel rect inside a shared overall texture size. OnPopulateMesh walks the
 * entries and keeps those whose bit is set in the render mask. gen_sprite turns each kept entry
 * into four vertices and two triangles, using the rect and padding worked out by
 * GetDrawingDimensions and get_padding. Layout sizes come from the asset's texture size scaled by
 * the sprite-to-canvas pixel ratio. The material, main texture and alpha texture all follow the
 * asset's first sprite.
 */
using System;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Sprites;
using UnityEngine.UI;

using Object = UnityEngine.Object;

namespace pure.ui
{
    #region Dll
    public abstract class OversizeImage_Dll : MaskableGraphic, IUIElement, ILayoutElement, ICanvasRaycastFilter,
        IValueField<Color>, IValueField<int>, IValueField<string>
    {
        [SerializeField] private bool _preserveAspect = true;
        /// <summary>
        /// Bit i selects entry i of the asset's sprites for drawing; the default -1 has every bit
        /// set.
        /// </summary>
        [SerializeField] private int _renderMask = -1;
        [SerializeField] private OversizeSprite_Dll _sprites;

        public bool preserveAspect
        {
            get { return _preserveAspect; }
            set
            {
                if (_preserveAspect != value) {
                    _preserveAspect = value;
                    SetVerticesDirty();
                }
            }
        }

        public OversizeSprite_Dll sprites
        {
            get { return _sprites; }
            set
            {
                if (_sprites == value) return;
                _sprites = value;
                SetAllDirty();
            }
        }

        public Sprite sprite
        {
            get
            {
                if (!_sprites) return null;
                return _sprites.mainSprite;
            }
        }

        public int renderMask
        {
            get { return _renderMask; }
            set
            {
                if (_renderMask != value) {
                    _renderMask = value;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// An explicitly assigned material wins; otherwise the ETC1 default is chosen when the
        /// first sprite carries a separate alpha texture, matching the alpha texture set in
        /// UpdateMaterial.
        /// </summary>
        public override Material material
        {
            get
            {
                if (m_Material) return m_Material;
                if (sprite && sprite.associatedAlphaSplitTexture != null) {
                    return Image.defaultETC1GraphicMaterial;
                }
                return defaultMaterial;
            }
            set { base.material = value; }
        }

        /// <summary>
        /// Every quad is drawn with this one texture, the first sprite's, so the UVs of later
        /// entries are read from it; with no sprite the built-in white texture is used.
        /// </summary>
        public override Texture mainTexture
        {
            get
            {
                if (sprite != null) return sprite.texture;
                return s_WhiteTexture;
            }
        }

        /// <summary>
        /// Ratio of sprite pixels per unit to the canvas reference, each defaulting to 100; a 200
        /// ppu sprite on a 100 ppu canvas gives 2.
        /// </summary>
        public float pixelsPerUnit
        {
            get
            {
                var spritePixelsPerUnit = 100f;
                if (sprite) spritePixelsPerUnit = sprite.pixelsPerUnit;
                var convertedPixelsPerUnit = 100f;
                if (canvas) convertedPixelsPerUnit = canvas.referencePixelsPerUnit;
                return spritePixelsPerUnit/convertedPixelsPerUnit;
            }
        }

        public float minWidth { get { return 0; } }
        /// <summary>
        /// Example: a texture size 1024 wide with a ratio of 2 gives a preferred width of 512.
        /// </summary>
        public float preferredWidth
        {
            get
            {
                if (!_sprites) return 0;
                return _sprites.textureSize.x/pixelsPerUnit;
            }
        }

        public float flexibleWidth { get { return -1; } }
        public float minHeight { get { return 0; } }
        public float preferredHeight
        {
            get
            {
                if (!_sprites) return 0;
                return _sprites.textureSize.y/pixelsPerUnit;
            }
        }

        public float flexibleHeight { get { return -1; } }
        public int layoutPriority { get { return 0; } }

        /// <summary>
        /// count only advances for drawn quads, so the index base quad*4 in gen_sprite always
        /// matches the number of vertices already added; with mask 0b101 over three entries,
        /// entries 0 and 2 become quads 0 and 1.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            if (!_sprites) return;
            var infos = _sprites.sprites;
            var count = 0;
            for (var i = 0; i < infos.Length; i++) {
                var bit = 1 << i;
                if ((_renderMask & bit) != 0) {
                    gen_sprite(count++, toFill, infos[i], _preserveAspect);
                }
            }
        }

        private void gen_sprite(int quad, VertexHelper vh, OversizeSprite_Dll.Info info, bool keepAspect)
        {
            // v holds left, bottom, right and top in local space; an entry without a sprite gets
            // zero UVs.
            var v = GetDrawingDimensions(info, keepAspect);
            var sprite = info.sprite;
            var uv = sprite ? DataUtility.GetOuterUV(sprite) : Vector4.zero;
            var color = this.color;
            // Vertices go bottom-left, top-left, top-right, bottom-right, and the triangles 0-1-2
            // and 2-3-0 cover the quad.
            vh.AddVert(new Vector3(v.x, v.y), (Color32) color, new Vector2(uv.x, uv.y));
            vh.AddVert(new Vector3(v.x, v.w), (Color32) color, new Vector2(uv.x, uv.w));
            vh.AddVert(new Vector3(v.z, v.w), (Color32) color, new Vector2(uv.z, uv.w));
            vh.AddVert(new Vector3(v.z, v.y), (Color32) color, new Vector2(uv.z, uv.y));
            var i = quad*4;
            vh.AddTriangle(i + 0, i + 1, i + 2);
            vh.AddTriangle(i + 2, i + 3, i + 0);
        }

        /// <summary>
        /// Padding is turned into fractions of the full texture, so every entry scales against the
        /// same rect and the pieces stay aligned as one picture.
        /// </summary>
        private Vector4 GetDrawingDimensions(OversizeSprite_Dll.Info info, bool keepAspect)
        {
            var size = _sprites.textureSize;
            var padding = get_padding(info);
            var uvMin = new Vector4(padding.x/size.x, padding.y/size.y, (size.x - padding.z)/size.x, (size.y - padding.w)/size.y);
            var r = GetPixelAdjustedRect();
            // The aspect fit uses the whole texture size, not the entry's rect. Example: size
            // 1024x512 (ratio 2) in a 200x200 rect shrinks the height to 100 and, with pivot y
            // 0.5, moves y up by 50 to center it.
            if (keepAspect && size.sqrMagnitude > 0) {
                var tw = size.x/size.y;
                var w = r.width/r.height;
                if ((double) tw > w) {
                    var h = r.height;
                    r.height = r.width*(1f/tw);
                    r.y += (h - r.height)*rectTransform.pivot.y;
                }
                else {
                    var w2 = r.width;
                    r.width = r.height*tw;
                    r.x += (w2 - r.width)*rectTransform.pivot.x;
                }
            }
            // Fractions are applied to the fitted rect; x fractions 0 and 0.5 on a rect at x 0
            // with width 200 give left 0 and right 100.
            return new Vector4(r.x + r.width*uvMin.x, r.y + r.height*uvMin.y, r.x + r.width*uvMin.z, r.y + r.height*uvMin.w);
        }

        /// <summary>
        /// Returns the gaps in pixels from the left, bottom, right and top edges of the full
        /// texture to the entry, plus the sprite's own padding.
        /// </summary>
        private Vector4 get_padding(OversizeSprite_Dll.Info info)
        {
            var sprite = info.sprite;
            var size = _sprites.textureSize;
            var padding = new Vector4();
            var spritePadding = sprite ? DataUtility.GetPadding(sprite) : Vector4.zero;
            var rect = info.rect;
            // rect is a copy of the struct, so info.rect is untouched; its y is flipped from
            // measured from the top to measured from the bottom. Example: size 1024x1024 with rect
            // x 0, y 0, w 512, h 256 gives y 768, so the padding is 0, 768, 512, 0 and the entry
            // fills the top-left band.
            rect.y = size.y - rect.yMax;
            padding.x = rect.x + spritePadding.x;
            padding.y = rect.y + spritePadding.y;
            padding.z = size.x - rect.xMax + spritePadding.z;
            padding.w = size.y - rect.yMax + spritePadding.w;
            return padding;
        }

        /// <summary>
        /// Returns only whether the screen ray reaches the rect's plane; the local point is thrown
        /// away, so sprite alpha plays no part in hit tests.
        /// </summary>
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            var localPos = new Vector2();
            return RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, sp, eventCamera, out localPos);
        }

        public void CalculateLayoutInputHorizontal() { }
        public void CalculateLayoutInputVertical() { }

        /// <summary>
        /// Keeps the canvas renderer's alpha texture in step with the first sprite, clearing it
        /// when there is no sprite or no split alpha.
        /// </summary>
        protected override void UpdateMaterial()
        {
            base.UpdateMaterial();
            if (!sprite) {
                canvasRenderer.SetAlphaTexture(null);
                return;
            }
            var alpha = sprite.associatedAlphaSplitTexture;
            canvasRenderer.SetAlphaTexture(!alpha ? null : alpha);
        }

        void IValueField<int>.SetValue(int val) { renderMask = val; }
        int IValueField<int>.GetValue()
        {
            return _renderMask;
        }
        void IValueField<Color>.SetValue(Color val) { color = val; }
        Color IValueField<Color>.GetValue()
        {
            return color;
        }
        /// <summary>
        /// Forwards to a LangOversizeImage_Dll on the same GameObject; without one it throws.
        /// </summary>
        void IValueField<string>.SetValue(string val)
        {
            var lang = GetComponent<LangOversizeImage_Dll>();
            if (lang) {
                lang.SetValue(val);
            } else { throw new Exception("OversizeImage.SetValue is Obsolute"); }
        }
        string IValueField<string>.GetValue()
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// textureSize is the full picture's pixel size that every entry's rect is measured against.
    /// </summary>
    public abstract class OversizeSprite_Dll : ScriptableObject
    {
        public Vector2 textureSize;

        /// <summary>
        /// First entry's sprite, or null when the list is empty; it drives the image's texture,
        /// material and layout ratio.
        /// </summary>
        public Sprite mainSprite
        {
            get
            {
                if (sprites.Length == 0) return null;
                return sprites[0].sprite;
            }
        }

        public Texture2D mainTexture
        {
            get
            {
                if (!mainSprite) return null;
                return mainSprite.texture;
            }
        }

        public Texture2D alphaTexture
        {
            get
            {
                if (!mainSprite) return null;
                return mainSprite.associatedAlphaSplitTexture;
            }
        }

        [pure.refactor.AssetPtr(typeof(Texture2D))]
        public pure.assetdb.AssetPtr asset = new pure.assetdb.AssetPtr();

        public Info[] sprites = new Info[0];

        /// <summary>
        /// sprite gives the texture, UVs and padding; rect gives the entry's pixel place inside
        /// textureSize.
        /// </summary>
        [Serializable]
        public class Info
        {
            public Sprite sprite;
            public Rect rect;
            public bool extend;
        }
    }
    #endregion

}
