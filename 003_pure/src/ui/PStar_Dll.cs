/*
 * Draws a row or grid of star icons as one UI mesh: the first countActive slots use the active
 * sprite and the rest use the base sprite. Each property setter marks vertices or layout dirty
 * only when the value changes, and Unity later calls OnPopulateMesh to build the mesh. In Auto
 * mode the grid is stretched over the whole rect; in Assign mode it is packed at its natural size
 * and aligned inside the rect. In Assign mode the same width and height math also feeds the layout
 * system through the ILayoutElement members, cached in _preferSize by the CalculateLayoutInput
 * calls. The IValueField members let generic code set the active count, or the total and active
 * counts together.
 */
using System;
using System.Runtime.CompilerServices;
using pure.assetdb;
using pure.refactor;
using pure.utils.material;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace pure.ui
{
    public abstract class PStar_Dll : MaskableGraphic, IUIElement, ILayoutElement,IValueField<int>, IValueField<int,int>
    {
        #region setting
        /// <summary>
        /// Auto stretches the stars over the whole rect and reports no layout size; Assign uses the
        /// sprite size plus interval and aligns the block with alignH and alignV.
        /// </summary>
        public enum AlignMode
        {
            [System.ComponentModel.Description("自动")]
            Auto,
            [System.ComponentModel.Description("手动")]
            Assign
        }

        public enum AlignV
        {
            Top,Center,Bottom
        }

        public enum ALignH
        {
            Left,Mid,Right
        }
        
        
        /// <summary>
        /// Total number of slots drawn; with _maxCol at 0 they all sit in one row.
        /// </summary>
        [SerializeField]
        int _countStar = 10;
        /// <summary>
        /// Slots with an index below this use _sprite and the rest use _baseSprite; a value above
        /// _countStar makes every slot active.
        /// </summary>
        [SerializeField]
        int _countActive;
        [SerializeField]
        Sprite _baseSprite;
        [SerializeField]
        Sprite _sprite;
        /// <summary>
        /// Stars per row, where 0 means no limit. Example: 7 stars with 3 per row give 3 columns
        /// and ceil(7/3) = 3 rows.
        /// </summary>
        [SerializeField]
        int _maxCol;
        [SerializeField]
        AlignMode _mode;
        [SerializeField]
        ALignH _alignH;
        [SerializeField]
        AlignV _alignV = AlignV.Center;

        /// <summary>
        /// Gap between stars, used only in Assign mode; Auto derives spacing from the rect size.
        /// </summary>
        [SerializeField] Vector2 _interval = Vector2.zero;
        /// <summary>
        /// Filled by CalculateLayoutInputHorizontal and CalculateLayoutInputVertical and read back
        /// by the layout size getters.
        /// </summary>
        Vector2 _preferSize;

        public int countStar
        {
            get { return _countStar; }
            set
            {
                if (_countStar != value)
                {
                    _countStar = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        /// <summary>
        /// Only vertices are dirtied because the active count changes which sprite each slot uses,
        /// not the grid size.
        /// </summary>
        public int countActive
        {
            get { return _countActive; }
            set
            {
                if (_countActive != value)
                {
                    _countActive = value;
                    SetVerticesDirty();
                }
            }
        }

        public Sprite baseSprite
        {
            get { return _baseSprite; }
            set
            {
                if (_baseSprite != value)
                {
                    _baseSprite = value;
                    SetAllDirty();
                }
            }
        }

        public Sprite sprite
        {
            get { return _sprite; }
            set
            {
                if (_sprite != value)
                {
                    _sprite = value;
                    SetAllDirty();
                }
            }
        }

        public int maxColumn
        {
            get { return _maxCol; }
            set
            {
                if (_maxCol != value)
                {
                    _maxCol = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        public AlignMode alignMode
        {
            get { return _mode; }
            set
            {
                if (_mode != value)
                {
                    _mode = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        /// <summary>
        /// Alignment only moves the block inside the rect, so the layout size is left alone here
        /// and in alignV.
        /// </summary>
        public ALignH alignH
        {
            get { return _alignH; }
            set
            {
                if (_alignH != value)
                {
                    _alignH = value;
                    SetVerticesDirty();
                }
            }
        }

        public AlignV alignV
        {
            get { return _alignV; }
            set
            {
                if (_alignV != value)
                {
                    _alignV = value;
                    SetVerticesDirty();
                }
            }
        }

        public Vector2 interval
        {
            get { return _interval; }
            set
            {
                if (_interval != value)
                {
                    _interval = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }
        #endregion

        #region override property
        /// <summary>
        /// Both sprites are drawn with this one texture, so baseSprite has to sit on the same
        /// texture as sprite, for example in one atlas.
        /// </summary>
        public override Texture mainTexture
        {
            get
            {
                if (_sprite)
                {
                    return _sprite.texture;
                }
                if(material!=null && material.mainTexture!=null)
                {
                    return material.mainTexture;
                }
                return s_WhiteTexture;
            }
        }

        /// <summary>
        /// An explicitly set material wins; otherwise a sprite with an ETC1 alpha-split texture
        /// gets Unity's ETC1 UI material, which combines that alpha texture.
        /// </summary>
        public override Material material
        {
            get
            {
                if (m_Material != null)
                    return m_Material;

                if (_sprite && _sprite.associatedAlphaSplitTexture != null)
                    return Image.defaultETC1GraphicMaterial;

                return defaultMaterial;
            }
            set { base.material = value; }
        }
        #endregion

        #region impl layout elemnet
        /// <summary>
        /// In Auto mode every size reports 0 so a parent layout does not size this element; in
        /// Assign mode the sizes report the packed grid.
        /// </summary>
        public float minWidth
        {
            get
            {
                if (_mode == AlignMode.Auto)
                    return 0;
                return _preferSize.x;
            }
        }
        public float preferredWidth
        {
            get
            {
                if (_mode == AlignMode.Auto)
                    return 0;
                return _preferSize.x;
            }
        }
        /// <summary>
        /// Unity's layout system ignores negative flexible values, so this element never claims
        /// extra space.
        /// </summary>
        public float flexibleWidth
        {
            get { return -1; }
        }
        public float minHeight
        {
            get
            {
                if (_mode == AlignMode.Auto)
                    return 0;
                return _preferSize.y;
            }
        }
        public float preferredHeight
        {
            get
            {
                if (_mode == AlignMode.Auto)
                    return 0;
                return _preferSize.y;
            }
        }
        public float flexibleHeight
        {
            get { return -1; }
        }
        public int layoutPriority
        {
            get { return 0; }
        }
        #endregion

        #region draw
        /// <summary>
        /// Lays stars out left to right and top to bottom. The first star touches the rect's left
        /// and top edges, and the last column and row touch its right and bottom edges. Spacing
        /// comes from _sprite's size even when a slot draws _baseSprite.
        /// </summary>
        void draw(VertexHelper vh, Rect rect)
        {
            vh.Clear();

            var vertexes = VectorMath.vertex;
            var col = _maxCol == 0 ? _countStar : Mathf.Min(_countStar,_maxCol);
            var row = _maxCol == 0 ? 1 : Mathf.CeilToInt(_countStar*1f / _maxCol);
            // Spreads columns so the last one ends at rect.xMax. Example: width 200, sprite width
            // 20 and 5 columns give 45, so x = 0, 45, 90, 135, 180 from rect.x. In Assign mode the
            // rect is exactly the packed width, so this works out to sprite width plus interval.x.
            // With a single column or row the index is always 0, so the fallback value is never
            // used.
            var xInterval = col > 1 ? (rect.width - _sprite.rect.width) / (col-1) : _sprite.rect.width;
            var yInterval = row>1?(rect.height-_sprite.rect.height)/(row-1):_sprite.rect.height;

            for (int i = 0; i < _countStar; i++)
            {
                // A slot with no sprite leaves a gap but keeps the positions of the stars after
                // it.
                var spr = i < _countActive ? _sprite : _baseSprite;
                if (spr)
                {
                    float x = i % col * xInterval + rect.x;
                    float width = spr.rect.width,height = spr.rect.height;
                    // The row index is i/col truncated; rows step down from yMax because UI y
                    // grows upward.
                    float y = rect.yMax - (int) (i * 1f / col) * yInterval - height;
                    // UV bounds of the sprite inside its texture, so an atlas-packed sprite maps
                    // only to its own area.
                    var uv = spr.uv.CaculateBoundary();
                    // Corners go bottom-left, bottom-right, top-right, top-left, each with its
                    // matching UV corner and the graphic's tint.
                    vertexes[0] = new UIVertex()
                    {
                        position = new Vector3(x, y),
                        uv0 = new Vector2(uv.x,uv.y),
                        color = color,
                    };
                    vertexes[1] = new UIVertex()
                    {
                        position = new Vector3(x + width, y),
                        uv0 = new Vector2(uv.xMax,uv.y),
                        color = color,
                    };
                    vertexes[2] = new UIVertex()
                    {
                        position = new Vector3(x + width, y + height),
                        uv0 = new Vector2(uv.xMax,uv.yMax),
                        color = color,
                    };
                    vertexes[3] = new UIVertex()
                    {
                        position = new Vector3(x, y + height),
                        uv0 = new Vector2(uv.x,uv.yMax),
                        color = color,
                    };
                    vh.AddUIVertexQuad(vertexes);
                }
            }
        }
        /// <summary>
        /// With no active sprite nothing is drawn, since all spacing is derived from its size.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            if (!_sprite)
            {
                return;
            }
            var rect = GetPixelAdjustedRect();
            if (_mode == AlignMode.Auto)
            {
                draw(vh, rect);
                return;
            }

            // Assign mode builds a rect of the packed grid size and moves it inside the
            // pixel-adjusted rect by the chosen alignment; a block larger than the rect spills
            // past its edges.
            var height = calculdate_height();
            var width = calculate_width();
            var target = new Rect(0, 0, width, height);
            switch (_alignH)
            {
                case ALignH.Left:
                    target.x = rect.x;
                    break;
                case ALignH.Mid:
                    // Centering example: a rect 300 wide at x -150 and a block 100 wide give x =
                    // 100 + (-150) = -50.
                    target.x = (rect.width - width) * 0.5f + rect.x;
                    break;
                case ALignH.Right:
                    target.x = rect.xMax - width;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            switch (_alignV)
            {
                case AlignV.Top:
                    target.y = rect.yMax - height;
                    break;
                case AlignV.Center:
                    target.y = (rect.height - height) * 0.5f + rect.y;
                    break;
                case AlignV.Bottom:
                    target.y = rect.y;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            draw(vh, target);

        }
        /// <summary>
        /// n sprite widths plus n-1 gaps. Example: 3 columns of width 20 with interval.x 5 give 70.
        /// </summary>
        float calculate_width()
        {
            if (!_sprite)
                return 0;
            var col = _maxCol == 0 ? _countStar : Mathf.Min(_maxCol,_countStar);
            return _sprite.rect.width * col + _interval.x* (col-1);
        }

        /// <summary>
        /// Rows follow the same rule: ceil(countStar/maxCol) rows, or 1 when maxCol is 0, plus
        /// row-1 vertical gaps.
        /// </summary>
        float calculdate_height()
        {
            if (!_sprite)
                return 0;
            var row = _maxCol == 0 ? 1 : Mathf.CeilToInt(_countStar*1f / _maxCol);
            return _sprite.rect.height * row + _interval.y* (row-1);
        }
        #endregion

        #region LayoutElment
        public void CalculateLayoutInputHorizontal()
        {
            if (_mode == AlignMode.Auto)
            {
                _preferSize.x = 0;
                return;
            }
            _preferSize.x = calculate_width();
        }
        /// <summary>
        /// No Auto check is needed here because the height getters already return 0 in Auto mode.
        /// </summary>
        public void CalculateLayoutInputVertical()
        {
            _preferSize.y = calculdate_height();
        }
        #endregion

        #region material
        /// <summary>
        /// Overridable source of the alpha-split texture that UpdateMaterial hands to the canvas
        /// renderer.
        /// </summary>
        protected virtual Texture2D GetAlphaSplitTexuture()
        {
            if(!_sprite)
                return null;
            return _sprite.associatedAlphaSplitTexture;
        }
        /// <summary>
        /// Runs the base material update first, then clears the alpha texture when there is no
        /// sprite or sets it when the sprite has one; otherwise the renderer keeps its current
        /// alpha texture.
        /// </summary>
        protected override void UpdateMaterial()
        {
            base.UpdateMaterial();
            
            if (!_sprite)
            {
                canvasRenderer.SetAlphaTexture(null);
                return;
            }

            var tex = GetAlphaSplitTexuture();
            if (tex)
            {
                canvasRenderer.SetAlphaTexture(tex);
            }
        }
        #endregion

        #region implement ivaluefield
        void IValueField<int>.SetValue(int val)
        {
            countActive = val;
        }

        int IValueField<int>.GetValue()
        {
            return _countActive;
        }

        /// <summary>
        /// key is the active count and val is the total; the total is set first.
        /// </summary>
        void IValueField<int, int>.SetValue(int key, int val)
        {
            countStar = val;
            countActive = key;
        }

        /// <summary>
        /// key is ignored and the active count is returned.
        /// </summary>
        int IValueField<int, int>.GetValue(int key)
        {
            return _countActive;
        }
        #endregion

        #region implement IUIElement
        string IUIElement.name => name;

        Transform IUIElement.transform => transform;
        #endregion
    }
}
