/*
 * A single graphic that draws the meshes of several ImageTag objects in one batch, so they must
 * all use the same sprite texture. A Guard clears the tags and sprite, Add then accepts tags, and
 * disposing the Guard marks the graphic dirty so OnPopulateMesh lets each tag fill the mesh. The
 * first accepted sprite fixes the texture, and it also chooses the material and alpha texture.
 */
using System;
using System.Collections.Generic;
using pure.ui;
using pure.utils.debug;
using UnityEngine;
using UnityEngine.UI;


namespace game.ui
{
    public abstract class PSpriteGraphic_Dll : MaskableGraphic, IUIElement
    {
        [NonSerialized] private Sprite _sprite;

        public override Texture mainTexture
        {
            get
            {
                // With no sprite, the built-in white texture is used, so the graphic still renders
                // plainly.
                if (_sprite == null) return s_WhiteTexture;
                return _sprite.texture;
            }
        }

        private readonly List<ImageTag> _tags = new List<ImageTag>();

        public override Material material
        {
            get
            {
                if (m_Material) return m_Material;
                // An explicit material wins. Otherwise a sprite with an alpha-split texture needs
                // the ETC1 material, which samples that separate alpha.
                if (_sprite && _sprite.associatedAlphaSplitTexture != null)
                    return Image.defaultETC1GraphicMaterial;
                return defaultMaterial;
            }
            set => base.material = value;
        }

        protected override void UpdateMaterial()
        {
            base.UpdateMaterial();

            if (!_sprite)
            {
                canvasRenderer.SetAlphaTexture(null);
                return;
            }

            Texture2D alphaTex = _sprite.associatedAlphaSplitTexture;

            if (alphaTex) canvasRenderer.SetAlphaTexture(alphaTex);
        }

        private static void print_texture_conflict(Sprite a, Sprite b)
        {
            if (Application.isPlaying)
                GlobalLogger.Error($"{a} {b} not share on textture");
        }

        internal void Add(ImageTag img)
        {
            Sprite sprite = img.GetSprite();
            // Tags without a sprite or texture are skipped silently.
            if (!sprite || !sprite.texture) return;
            // A tag whose texture differs from the first accepted sprite's texture is logged while
            // playing and rejected, because the whole batch shares one texture.
            if (_sprite && _sprite.texture != sprite.texture)
            {
                print_texture_conflict(sprite, _sprite);
                return;
            }

            if (!_sprite) _sprite = sprite;
            _tags.Add(img);
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            foreach (ImageTag a in _tags) a.Fill(vh);
        }

        #region 维护

        protected override void OnEnable()
        {
        }

        protected override void OnDisable()
        {
            // Disabling drops every tag and the sprite, so the content has to be added again
            // through a Guard after re-enabling.
            _sprite = null;
            _tags.Clear();
        }

        #endregion

        /// <summary>
        /// The intended order is to create the Guard, which empties the graphic, then call Add for
        /// each tag, then dispose, which calls SetAllDirty so the new set is rebuilt once.
        /// </summary>
        internal struct Guard : IDisposable
        {
            private PSpriteGraphic_Dll _spr;

            public Guard(PSpriteGraphic_Dll s)
            {
                if (s)
                {
                    s._tags.Clear();
                    s._sprite = null;
                }

                _spr = s;
            }


            public void Dispose()
            {
                if (_spr)
                {
                    _spr.SetAllDirty();
                }
            }
        }

        #region IUIElement

        string IUIElement.name => name;
        Transform IUIElement.transform => transform;

        #endregion
    }
}
