/*
 * Draws a sprite repeated along one direction, horizontal or vertical, with optional nine-slice
 * borders and a gap between tiles. OnPopulateMesh passes to GenerateTiledSprite, which measures
 * the sprite's centre tile and the pixel-adjusted rect, then either emits one quad per tile plus
 * border strips and corners, or emits a single quad with scaled UVs that relies on the texture
 * wrapping. Layout sizes, SetNativeSize and pixelsPerUnit all divide sprite pixels by the same
 * sprite-to-canvas ratio. Setters dirty the vertices, or everything for a sprite change, only when
 * the value changes.
 */
using System;
using pure.utils;
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;
using XLua;

namespace pure.ui
{
    /// <summary>
    /// 重复图片
    /// </summary>
    public abstract class PRepeatImage_Dll : MaskableGraphic, ILayoutElement, IImage
    {
        /// <summary>
        /// Tiling direction for the images.
        /// </summary>
        [LuaCallCSharp]
        [GCOptimize(OptimizeFlag.Default)]
        public enum Direction
        {
            /// <summary>
            /// Tiles repeat along x. Each tile is stretched to the full inner height.
            /// </summary>
            Horiazontal,
            /// <summary>
            /// Tiles repeat along y. Each tile is stretched to the full inner width.
            /// </summary>
            Vertical,
        }


        /// <summary>
        /// Tiling direction for the images.
        /// </summary>
        [SerializeField] private Direction _direction;

        public Direction direction
        {
            get => _direction;
            set
            {
                if (_direction != value)
                {
                    _direction = value;
                    SetVerticesDirty();
                }
            }
        }

        [SerializeField] private Sprite _sprite = null;

        public Sprite sprite
        {
            get => _sprite;
            set
            {
                if (_sprite != value)
                {
                    _sprite = value;
                    // The sprite affects the texture, material and mesh, so all of them are
                    // rebuilt.
                    SetAllDirty();
                }
            }
        }

        public Sprite overrideSprite { get; set; }

        public override Texture mainTexture
        {
            get
            {
                if (_sprite)
                {
                    return _sprite.texture;
                }

                // Without a sprite, the assigned material's own texture is used before falling
                // back to white.
                if (material != null && material.mainTexture != null)
                {
                    return material.mainTexture;
                }

                return s_WhiteTexture;
            }
        }

        public override Material material
        {
            get
            {
                if (m_Material != null)
                {
                    return m_Material;
                }

                if (_sprite && _sprite.associatedAlphaSplitTexture != null)
                {
                    return UnityEngine.UI.Image.defaultETC1GraphicMaterial;
                }

                return defaultMaterial;
            }
            set => base.material = value;
        }

        public bool hasBorder
        {
            get
            {
                if (_sprite)
                {
                    var v = _sprite.border;
                    // Sprite borders are non-negative, so any nonzero side makes the squared
                    // magnitude positive.
                    return v.sqrMagnitude > 0;
                }

                return false;
            }
        }

        public float pixelsPerUnit
        {
            get
            {
                float spritePixelsPerUnit = _sprite
                    ? _sprite.pixelsPerUnit
                    : 100;
                float referencePixelsPerUnit = canvas
                    ? canvas.referencePixelsPerUnit
                    : 100;
                // A sprite at 100 pixels per unit on a canvas with 200 reference pixels per unit
                // gives 0.5, which doubles local sizes.
                return spritePixelsPerUnit / referencePixelsPerUnit;
            }
        }

        /// <summary>
        /// When false, only the border strips and corners are drawn. A sprite without borders then
        /// draws nothing on the tiled path.
        /// </summary>
        [SerializeField] private bool _fillCenter;

        public bool fillCenter
        {
            get => _fillCenter;
            set
            {
                if (_fillCenter != value)
                {
                    _fillCenter = value;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// The gap between tiles along both axes, in local units. It applies only to the centre
        /// tiles.
        /// </summary>
        [SerializeField] private float _interval = 0;

        public float interval
        {
            get => _interval;
            set
            {
                // Changes smaller than 0.00001 are ignored to avoid rebuilding on float noise.
                if (Mathf.Abs(_interval - value) > 0.00001f)
                {
                    _interval = value;
                    SetVerticesDirty();
                }
            }
        }

        public float minWidth => 0;

        public float preferredWidth
        {
            get
            {
                if (!_sprite)
                {
                    return 0;
                }

                if (_direction == Direction.Horiazontal)
                {
                    // Along the tiling axis the preferred size is just the left and right borders.
                    // A 100-pixel sprite with 10-pixel borders at ratio 1 prefers 20.
                    return DataUtility.GetMinSize(_sprite).x / pixelsPerUnit;
                }

                // Across the tiling axis the whole sprite width is preferred.
                return _sprite.rect.width / pixelsPerUnit;
            }
        }

        public float flexibleWidth => -1;

        public float minHeight => 0;

        public float preferredHeight
        {
            get
            {
                if (!_sprite)
                {
                    return 0;
                }

                if (_direction == Direction.Vertical)
                {
                    return DataUtility.GetMinSize(_sprite).y / pixelsPerUnit;
                }

                return _sprite.rect.height / pixelsPerUnit;
            }
        }

        public float flexibleHeight => -1;

        public int layoutPriority => 0;

        #region ILayoutElement Interface

        public void CalculateLayoutInputHorizontal()
        {
        }

        public void CalculateLayoutInputVertical()
        {
        }

        #endregion

        public override void SetNativeSize()
        {
            if (_sprite)
            {
                float w = _sprite.rect.width / pixelsPerUnit;
                float h = _sprite.rect.height / pixelsPerUnit;
                // Collapsing the anchors to a point makes sizeDelta equal the rect's actual size.
                rectTransform.anchorMax = rectTransform.anchorMin;
                rectTransform.sizeDelta = new Vector2(w, h);
                SetAllDirty();
            }
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            if (!_sprite)
            {
                // Without a sprite, the base Graphic fills the rect with a single colored quad.
                base.OnPopulateMesh(toFill);
                return;
            }

            GenerateTiledSprite(toFill);
        }

        void GenerateTiledSprite(VertexHelper toFill)
        {
            Vector4 outer, inner;
            Vector2 size;
            Vector4 border;
            if (_sprite)
            {
                outer = DataUtility.GetOuterUV(_sprite);
                inner = DataUtility.GetInnerUV(_sprite);
                border = _sprite.border;
                size = _sprite.rect.size;
            }
            else
            {
                outer = Vector4.zero;
                inner = Vector4.zero;
                border = Vector4.zero;
                // These defaults are only reached when _sprite is missing, a case OnPopulateMesh
                // already diverts.
                size = Vector2.one * 100f;
            }

            Rect r = GetPixelAdjustedRect();

            // The tile is the sprite's centre region, without borders, in local units. A 64-pixel
            // sprite with 8-pixel borders at ratio 1 gives 48.
            float tileWidth = (size.x - border.x - border.z) / pixelsPerUnit;
            float tileHeight = (size.y - border.y - border.w) / pixelsPerUnit;
            // Borders are scaled down when the rect is too small to hold them. See
            // GetAdjustedBorders.
            border = GetAdjustedBorders(border / pixelsPerUnit, r);

            var uvMin = new Vector2(inner.x, inner.y);
            var uvMax = new Vector2(inner.z, inner.w);

            // Min to max max range for tiled region in coordinates relative to lower left corner.
            float xMin = border.x;
            // Continuing the example with a 200×40 rect: xMin 8, xMax 192, yMin 8, yMax 32.
            float xMax = r.width - border.z;
            float yMin = border.y;
            float yMax = r.height - border.w;

            toFill.Clear();
            // Holds the UV maximum of the current tile. It is reduced when a last tile is cut off
            // at the edge.
            var clampedUV = uvMax;
            if (tileWidth <= 0)
            {
                // The borders take up the whole sprite width, so one tile spanning the full centre
                // is used. This keeps the division by tileWidth finite.
                tileWidth = xMax - xMin;
            }

            if (tileHeight <= 0)
            {
                tileHeight = yMax - yMin;
            }

            if (_sprite)
            {
                // Explicit quads are needed when the UVs cannot simply run past 1: bordered or
                // packed sprites, or textures that do not wrap with Repeat.
                if (hasBorder || _sprite.packed ||
                    _sprite.texture.wrapMode != TextureWrapMode.Repeat)
                {
                    int repeatX, repeatY;
                    if (_fillCenter)
                    {
                        // With a 184-wide centre, a 48-wide tile and no interval, repeatX is
                        // ceil(3.83) = 4.
                        repeatX = (int)Math.Ceiling(((xMax - xMin) / (tileWidth + interval)));
                        repeatY = (int)Math.Ceiling(((yMax - yMin) / (tileHeight + interval)));
                        if (_direction == Direction.Horiazontal)
                        {
                            // Horizontal tiling uses a single row. Vertical tiling, below, uses a
                            // single column.
                            repeatY = 1;
                        }
                        else
                        {
                            repeatX = 1;
                        }
                    }
                    else if (hasBorder)
                    {
                        repeatX = (int)Math.Ceiling(((xMax - xMin) / tileWidth));
                        repeatY = (int)Math.Ceiling(((yMax - yMin) / tileHeight));
                    }
                    else
                    {
                        // Neither the centre nor the borders are drawn, so no tiles are counted.
                        repeatY = repeatX = 0;
                    }


                    if (_fillCenter)
                    {
                        // We fill the center first to avoid the missing pixel problem.
                        for (int j = 0; j < repeatY; j++)
                        {
                            float y1 = yMin + j * (tileHeight + _interval);
                            float y2 = y1 + tileHeight;
                            if (_direction == Direction.Horiazontal)
                            {
                                // In horizontal mode each tile stretches from yMin to yMax, e.g. 8
                                // to 32.
                                y2 = yMax;
                            }
                            else if (y2 > yMax)
                            {
                                // The last row is cut at yMax, and its UV height shrinks by the
                                // same fraction.
                                clampedUV.y = uvMin.y + (uvMax.y - uvMin.y) * (yMax - y1) / (y2 - y1);
                                y2 = yMax;
                            }

                            // Resets the horizontal UV cut at the start of each row, since it is
                            // changed only on a row's last tile.
                            clampedUV.x = uvMax.x;
                            for (int i = 0; i < repeatX; i++)
                            {
                                float x1 = xMin + i * (tileWidth + _interval);
                                float x2 = x1 + tileWidth;
                                if (_direction == Direction.Vertical)
                                {
                                    x2 = xMax;
                                }
                                else if (x2 > xMax)
                                {
                                    // In the example the fourth tile runs from 152 to 200. It is
                                    // cut to 192, so its UV width is 40/48 of the full centre.
                                    clampedUV.x = uvMin.x + (uvMax.x - uvMin.x) * (xMax - x1) / (x2 - x1);
                                    x2 = xMax;
                                }

                                AddQuad(toFill, new Vector2(x1, y1) + r.position, new Vector2(x2, y2) + r.position,
                                    color,
                                    uvMin, clampedUV);
                            }
                        }
                    }

                    if (hasBorder)
                    {
                        clampedUV = uvMax;
                        // Left and right sides
                        for (int j = 0; j < repeatY || (_direction == Direction.Vertical && yMin + j * tileHeight < yMax); j++)
                        {
                            float y1 = yMin + j * tileHeight;
                            float y2 = yMin + (j + 1) * tileHeight;
                            if (_direction == Direction.Horiazontal)
                            {
                                y2 = yMax;
                            }
                            else if (y2 > yMax)
                            {
                                clampedUV.y = uvMin.y + (uvMax.y - uvMin.y) * (yMax - y1) / (y2 - y1);
                                y2 = yMax;
                            }

                            // The left strip maps from the outer UV edge to the inner UV edge. The
                            // right strip below does the same on the other side.
                            AddQuad(toFill, new Vector2(0, y1) + r.position, new Vector2(xMin, y2) + r.position,
                                color,
                                new Vector2(outer.x, uvMin.y),
                                new Vector2(uvMin.x, clampedUV.y));
                            AddQuad(toFill, new Vector2(xMax, y1) + r.position, new Vector2(r.width, y2) + r.position,
                                color,
                                new Vector2(uvMax.x, uvMin.y),
                                new Vector2(outer.z, clampedUV.y));
                        }

                        clampedUV = uvMax;
                        // Bottom and top sides
                        for (int i = 0; i < repeatX || (_direction == Direction.Horiazontal && xMin + i * tileWidth < xMax); i++)
                        {
                            float x1 = xMin + i * tileWidth;
                            float x2 = xMin + (i + 1) * tileWidth;
                            if (_direction == Direction.Vertical)
                            {
                                x2 = xMax;
                            }
                            else if (x2 > xMax)
                            {
                                clampedUV.x = uvMin.x + (uvMax.x - uvMin.x) * (xMax - x1) / (x2 - x1);
                                x2 = xMax;
                            }

                            AddQuad(toFill, new Vector2(x1, 0) + r.position, new Vector2(x2, yMin) + r.position,
                                color, new Vector2(uvMin.x, outer.y),
                                new Vector2(clampedUV.x, uvMin.y));
                            AddQuad(toFill, new Vector2(x1, yMax) + r.position, new Vector2(x2, r.height) + r.position,
                                color,
                                new Vector2(uvMin.x, uvMax.y),
                                new Vector2(clampedUV.x, outer.w));
                        }

                        // Corners
                        AddQuad(toFill, new Vector2(0, 0) + r.position, new Vector2(xMin, yMin) + r.position,
                            color, new Vector2(outer.x, outer.y),
                            new Vector2(uvMin.x, uvMin.y));
                        AddQuad(toFill,
                            new Vector2(xMax, 0) + r.position, new Vector2(r.width, yMin) + r.position,
                            color, new Vector2(uvMax.x, outer.y),
                            new Vector2(outer.z, uvMin.y));
                        AddQuad(toFill, new Vector2(0, yMax) + r.position, new Vector2(xMin, r.height) + r.position,
                            color,
                            new Vector2(outer.x, uvMax.y),
                            new Vector2(uvMin.x, outer.w));
                        AddQuad(toFill, new Vector2(xMax, yMax) + r.position, new Vector2(r.width, r.height) +
                                                                              r.position,
                            color,
                            new Vector2(uvMax.x, uvMax.y),
                            new Vector2(outer.z, outer.w));
                    }

                    // The tiled path is complete. The single-quad path below is only for unpacked,
                    // borderless sprites with Repeat wrap.
                    return;
                }
            }

            // The UVs are scaled by the number of tiles that fit, so a 96-wide area with 48-wide
            // tiles gives 2 and the repeating texture shows twice.
            Vector2 scaleFlod = new Vector2((xMax - xMin) / tileWidth, (yMax - yMin) / tileHeight);
            AddQuad(toFill, new Vector2(xMin, yMin) + r.position, new Vector2(xMax, yMax) + r.position, color,
                Vector2.Scale(uvMin, scaleFlod),
                Vector2.Scale(uvMax, scaleFlod));
        }

        static Vector4 GetAdjustedBorders(Vector4 border, Rect rect)
        {
            for (int axis = 0; axis <= 1; axis++)
            {
                float combinedBorders = border[axis] + border[axis + 2];
                if (rect.size[axis] < combinedBorders && !combinedBorders.Equals(0f))
                {
                    // When a 40-wide rect has 30-unit left and right borders, the ratio 40/60
                    // shrinks each border to 20.
                    float borderScaleRatio = rect.size[axis] / combinedBorders;
                    border[axis] *= borderScaleRatio;
                    border[axis + 2] *= borderScaleRatio;
                }
            }

            return border;
        }

        static void AddQuad(VertexHelper vertexHelper, Vector2 posMin, Vector2 posMax, Color32 color,
            Vector2 uvMin,
            Vector2 uvMax)
        {
            // The index of the first new vertex offsets the triangles, so the quads build up in
            // one mesh.
            int startIndex = vertexHelper.currentVertCount;

            // The vertices run bottom-left, top-left, top-right, bottom-right. The two triangles
            // 0-1-2 and 2-3-0 cover the quad.
            vertexHelper.AddVert(new Vector3(posMin.x, posMin.y, 0), color, new Vector2(uvMin.x, uvMin.y));
            vertexHelper.AddVert(new Vector3(posMin.x, posMax.y, 0), color, new Vector2(uvMin.x, uvMax.y));
            vertexHelper.AddVert(new Vector3(posMax.x, posMax.y, 0), color, new Vector2(uvMax.x, uvMax.y));
            vertexHelper.AddVert(new Vector3(posMax.x, posMin.y, 0), color, new Vector2(uvMax.x, uvMin.y));

            vertexHelper.AddTriangle(startIndex, startIndex + 1, startIndex + 2);
            vertexHelper.AddTriangle(startIndex + 2, startIndex + 3, startIndex);
        }

        protected override void UpdateMaterial()
        {
            base.UpdateMaterial();

            // check if this sprite has an associated alpha texture (generated when splitting RGBA = RGB + A as two textures without alpha)

            if (!sprite)
            {
                canvasRenderer.SetAlphaTexture(null);
                return;
            }

            Texture2D alphaTex = sprite.associatedAlphaSplitTexture;
            // A sprite with no split alpha texture passes null, which clears any alpha texture
            // left from an earlier sprite.
            canvasRenderer.SetAlphaTexture(!alphaTex ? null : alphaTex);
        }

        #region no_need_set

        bool IImage.enabled
        {
            get => enabled;
            set => enabled = value;
        }

        #endregion
    }
}
