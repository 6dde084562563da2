/*
 * Draws a sprite as a UI mesh in a Rect, Round or RoundRect shape and hit-tests pointer positions
 * against that same shape. Each shape setting is a property whose setter stores the value and
 * marks vertices or material dirty only when the value changed. The canvas then calls
 * OnPopulateMesh, which passes the stored fields to the ImageFiller class for the current shape.
 * Material choice runs through the material getter, UpdateMaterial for split alpha textures, and
 * GetModifiedMaterial, which switches to an inverted stencil material when hole is set. Without a
 * sprite the mesh is empty and raycasts miss.
 */
using System;
using pure.utils;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using XLua;

namespace pure.ui
{
    /// <summary>
    /// 简单图片
    /// </summary>
    public abstract class PPolyImage_Dll : MaskableGraphic, IUIElement, IImage, ILayoutElement,
        ICanvasRaycastFilter, IValueField<float>, IValueField<Color>
    {
        /// <summary>
        /// 切分数量
        /// </summary>
        public int numEdge
        {
            get => _numEdge;
            set
            {
                // Values below 3 are raised to 3, so setting 1 stores 3. The mesh is marked dirty
                // only when the stored edge count actually changes.
                value = value < 3 ? 3 : value;
                if (value != _numEdge)
                {
                    _numEdge = value;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// 起始角度
        /// </summary>
        [Range(0, 360)] [SerializeField] private float _startAngle;

        public float startAngle
        {
            get => _startAngle;
            set
            {
                // Values are clamped to 0–360 degrees, so 400 becomes 360. OnPopulateMesh converts
                // the angle to radians before the Round filler receives it.
                value = Mathf.Clamp(value, 0, 360);
                if (!value.Equals(_startAngle))
                {
                    _startAngle = value;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// Read only when fillCenter is false, by the Rect and Round outline overloads. RoundRect
        /// never receives it.
        /// </summary>
        [Range(0.1f, 100)] [SerializeField] private float _thickness = 10;

        /// <summary>
        /// 图片厚度
        /// </summary>
        public float thickness
        {
            get => _thickness;
            set
            {
                if (!value.Equals(_thickness))
                {
                    _thickness = value;
                    SetVerticesDirty();
                }
            }
        }

        [SerializeField] private ImageShape _shape;

        public ImageShape shape
        {
            get => _shape;
            set
            {
                if (_shape != value)
                {
                    _shape = value;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// Passed to the Rect and RoundRect fillers. The Round filler does not take it.
        /// </summary>
        [SerializeField] private bool _keepAspect = true;

        public bool keepAspect
        {
            get => _keepAspect;
            set
            {
                if (_keepAspect != value)
                {
                    _keepAspect = value;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// Chooses between the solid overload and the thickness overload for Rect and Round. It is
        /// also passed to the Round hit test.
        /// </summary>
        [SerializeField] private bool _fillCenter = true;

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

        [SerializeField] private bool _clockWise = true;

        public bool clockWise
        {
            get => _clockWise;
            set
            {
                if (_clockWise != value)
                {
                    _clockWise = value;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// Read only by the RoundRect filler.
        /// </summary>
        [SerializeField] private Vector2 _ellipse = Vector2.zero;

        public Vector2 ellipse
        {
            get => _ellipse;
            set
            {
                if (_ellipse != value)
                {
                    _ellipse = value;
                    SetVerticesDirty();
                }
            }
        }

        [SerializeField] private Sprite _sprite;

        public Sprite sprite
        {
            get => _sprite;
            set
            {
                if (_sprite != value)
                {
                    _sprite = value;
                    // Both the material getter and mainTexture read the sprite, so a new sprite
                    // needs a material rebuild as well as new vertices.
                    SetMaterialDirty();
                    SetVerticesDirty();
                }
            }
        }

        public Sprite overrideSprite { get; set; }

        /// <summary>
        /// Only the Round filler consumes this value. IValueField&lt;float&gt; also reads and
        /// writes it.
        /// </summary>
        [SerializeField] [Range(0, 1)] private float _fillAmount = 1;

        public float fillAmount
        {
            get => _fillAmount;
            set
            {
                // Values outside 0–1 are clamped before comparison, so setting 1.5 stores 1.
                value = Mathf.Clamp01(value);
                // This compares against the stored _fillAmount, so any change marks the mesh dirty.
                if (!value.Equals(_fillAmount))
                {
                    _fillAmount = value;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// Passed to all three shape fillers.
        /// </summary>
        [SerializeField] private Vector2 _skew = Vector2.zero;

        public Vector2 skew
        {
            get => _skew;
            set
            {
                if (_skew != value)
                {
                    _skew = value;
                    SetVerticesDirty();
                }
            }
        }

        [SerializeField] private bool _hole = false;

        public bool hole
        {
            get => _hole;
            set
            {
                if (_hole != value)
                {
                    _hole = value;
                    // hole only changes what GetModifiedMaterial returns. Only the material is
                    // dirtied, and the geometry stays as it was.
                    SetMaterialDirty();
                }
            }
        }

        public override Material material
        {
            get
            {
                // An explicitly assigned material takes precedence, then the ETC1 material for
                // split-alpha sprites, then the Graphic default.
                if (m_Material)
                {
                    return m_Material;
                }

                if (_sprite && _sprite.associatedAlphaSplitTexture != null)
                {
                    // This material samples the separate alpha texture that UpdateMaterial hands
                    // to the canvas renderer.
                    return UnityEngine.UI.Image.defaultETC1GraphicMaterial;
                }

                return defaultMaterial;
            }
            set => base.material = value;
        }

        /// <summary>
        /// Falls back to the white texture when no sprite is set, so color alone would tint.
        /// </summary>
        public override Texture mainTexture =>
            _sprite == null ? s_WhiteTexture : _sprite.texture;

        public float pixelsPerUnit
        {
            get
            {
                var spritePixelsPerUnit = 100f;
                if (_sprite)
                {
                    spritePixelsPerUnit = _sprite.pixelsPerUnit;
                }

                var referencePixelsPerUnit = 100f;
                if (canvas)
                {
                    referencePixelsPerUnit = canvas.referencePixelsPerUnit;
                }

                // Converts sprite pixels into canvas units. A sprite at 200 pixels per unit on a
                // canvas with 100 reference pixels per unit gives 2. With no sprite and no canvas
                // the ratio is 100/100 = 1.
                return spritePixelsPerUnit / referencePixelsPerUnit;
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

                // A 400-pixel-wide sprite at a ratio of 2 prefers a width of 200.
                return _sprite.rect.size.x / pixelsPerUnit;
            }
        }

        /// <summary>
        /// -1 tells the layout system this element has no flexible size on this axis.
        /// </summary>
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

                return _sprite.rect.size.y / pixelsPerUnit;
            }
        }

        public float flexibleHeight => -1;

        public int layoutPriority => 0;

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            if (!_sprite)
            {
                // Clearing instead of returning early ensures no previously built geometry stays
                // visible after the sprite is removed.
                toFill.Clear();
                return;
            }

            switch (shape)
            {
                case ImageShape.Rect:
                    if (_fillCenter)
                    {
                        // The solid overload receives no thickness. The outline overload below
                        // adds it as the last argument.
                        ImageFiller_Rect.Fill(this, _sprite, toFill, _keepAspect, _skew);
                    }
                    else
                    {
                        ImageFiller_Rect.Fill(this, _sprite, toFill, _keepAspect, _skew, _thickness);
                    }

                    break;
                case ImageShape.Round:
                    if (_fillCenter)
                    {
                        // The Round filler also receives numEdge, fillAmount and clockWise, none
                        // of which the other shapes use.
                        ImageFiller_Round.Fill(this, _sprite, toFill, _startAngle * Mathf.Deg2Rad, _numEdge,
                            _fillAmount, _skew, _clockWise);
                    }
                    else
                    {
                        ImageFiller_Round.Fill(this, _sprite, toFill, _startAngle * Mathf.Deg2Rad, _numEdge,
                            _thickness, _fillAmount, _skew, clockWise);
                    }

                    break;
                case ImageShape.RoundRect:
                    // RoundRect has a single overload, so fillCenter, thickness and fillAmount
                    // have no effect on it.
                    ImageFiller_RoundRect.Fill(this, _sprite, toFill, _ellipse, _skew, _keepAspect);
                    break;
                default:
                    // Reached only for an ImageShape value that matches none of the three cases.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if (_sprite == null)
            {
                return false;
            }

            Vector2 local;
            // The conversion fails when the screen ray cannot hit the rectangle's plane, and that
            // counts as a miss.
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, sp, eventCamera, out local))
            {
                return false;
            }

            switch (shape)
            {
                case ImageShape.Round:
                    // Round is the only hit test given thickness and fillCenter.
                    return ImageFiller_Round.HitTest(local, this, _sprite, _thickness, _fillCenter);
                case ImageShape.RoundRect:
                    return ImageFiller_RoundRect.HitTest(local, this, _sprite);
                case ImageShape.Rect:
                    return ImageFiller_Rect.HitTest(local, this, _sprite);
            }

            // Any shape value not handled above is never hit.
            return false;
        }

        /// <summary>
        /// Goes through the fillAmount setter, so the value is clamped to 0–1 and the mesh is
        /// dirtied on change.
        /// </summary>
        public void SetValue(float val) => fillAmount = val;

        /// <summary>
        /// Uses Graphic.color, so the usual Graphic repaint on a color change applies.
        /// </summary>
        void IValueField<Color>.SetValue(Color val) => color = val;

        Color IValueField<Color>.GetValue()
        {
            return color;
        }

        /// <summary>
        /// Returns the stored, already clamped field.
        /// </summary>
        public float GetValue() => _fillAmount;

        #region ILayoutElement Interface

        /// <summary>
        /// Calculate and apply any changes to LayoutElement component. Will be called before any other callback in this interface.
        /// </summary>
        public void CalculateLayoutInputHorizontal()
        {
        }

        /// <summary>
        /// Calculate and apply any changes to LayoutElement component. Will be called before any other callback in this interface.
        /// </summary>
        public void CalculateLayoutInputVertical()
        {
        }

        #endregion

        protected override void UpdateMaterial()
        {
            base.UpdateMaterial();

            // check if this sprite has an associated alpha texture (generated when splitting RGBA = RGB + A as two textures without alpha)

            if (!sprite)
            {
                // Without a sprite, any previously set alpha texture is cleared from the renderer.
                canvasRenderer.SetAlphaTexture(null);
                return;
            }

            Texture2D alphaTex = sprite.associatedAlphaSplitTexture;

            if (alphaTex)
            {
                // Pairs with the ETC1 material chosen in the material getter when the sprite has a
                // split alpha texture.
                canvasRenderer.SetAlphaTexture(alphaTex);
            }
        }

        public override Material GetModifiedMaterial(Material baseMaterial)
        {
            if (_hole)
            {
                // When hole is false, the stock MaskableGraphic masking is used instead.
                return get_holematerial(baseMaterial);
            }

            return base.GetModifiedMaterial(baseMaterial);
        }

        Material get_holematerial(Material baseMaterial)
        {
            var toUse = baseMaterial;

            // The stencil depth is cached and recalculated only after something marks it stale,
            // such as a hierarchy or mask change.
            if (m_ShouldRecalculateStencil)
            {
                var rootCanvas = MaskUtilities.FindRootSortOverrideCanvas(transform);
                // A non-maskable graphic gets depth 0, which skips the stencil material below and
                // returns the base material.
                m_StencilValue = maskable ? MaskUtilities.GetStencilDepth(transform, rootCanvas) : 0;
                m_ShouldRecalculateStencil = false;
            }

            // if we have a enabled Mask component then it will
            // generate the mask material. This is an optimisation
            // it adds some coupling between components though :(
            var maskComponent = GetComponent<Mask>();
            if (m_StencilValue > 0 && (maskComponent == null || !maskComponent.IsActive()))
            {
                // The reference and read mask cover every enclosing mask bit. At depth 2 both are
                // 3 (binary 11). The write mask is 0, so the stencil is never changed. NotEqual
                // draws only where the stencil differs from those bits, so the graphic shows
                // outside the masked area.
                var maskMat = StencilMaterial.Add(toUse, (1 << m_StencilValue) - 1, StencilOp.Keep,
                    CompareFunction.NotEqual, ColorWriteMask.All, (1 << m_StencilValue) - 1, 0);
                // StencilMaterial counts references, so the previous material is released before
                // the new one replaces it.
                StencilMaterial.Remove(m_MaskMaterial);
                m_MaskMaterial = maskMat;
                toUse = m_MaskMaterial;
            }

            return toUse;
        }

        /// <summary>
        /// Backing field for numEdge. It defaults to 20 edges.
        /// </summary>
        [Range(3, 60)] [SerializeField] private int _numEdge = 20;

        #region no_need_set

        /// <summary>
        /// These explicit interface members forward to the component's own name, transform and
        /// enabled.
        /// </summary>
        string IUIElement.name => name;

        Transform IUIElement.transform => transform;

        bool IImage.enabled
        {
            get => enabled;
            set => enabled = value;
        }

        #endregion
    }
}
