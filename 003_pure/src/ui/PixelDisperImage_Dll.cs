/*
 * Draws a sprite as a grid of separate quads so a custom shader can scatter the pieces. rebuild
 * cuts the sprite into cells of pixels source pixels, writing positions, sprite UVs in channel 0
 * and each cell's grid coordinate in channel 1. UpdateGeometry uploads the result whenever _dirty
 * is set. UpdateMaterial creates one material from shader on first use and fills in the sprite
 * texture, the optional alpha split texture, mask and gradient. update_material pushes ratio, the
 * two tints and distance on every vertex or animation change. Preferred layout size is the sprite
 * rect divided by pixelsPerUnit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using Vector4 = UnityEngine.Vector4;

namespace pure.ui
{
    [RequireComponent(typeof(CanvasRenderer)), ExecuteInEditMode]
    // 碎片化显示图片
    public abstract class PixelDisperImage_Dll : MaskableGraphic, IImage, IUIElement, ILayoutElement, ICanvasRaycastFilter
    {
        [SerializeField] private Sprite _sprite;

        /// <summary>
        /// In game mode Awake replaces it with whatever Shader.Find returns for the same name.
        /// </summary>
        public Shader shader;

        public Texture2D mask;

        public Texture2D gradient;

        /// <summary>
        /// Sent to the material as _Ratio only by update_material, so a change made from script
        /// needs SetVerticesDirty to reach it.
        /// </summary>
        [Range(0,1)]
        public float ratio = 0.0f;

        private Material _material;

        /// <summary>
        /// rebuild regenerates the grid only while this is set; sprite, preserveAspect and
        /// SetVerticesDirty set it.
        /// </summary>
        private bool _dirty;
        
        /// <summary>
        /// Cell size in source sprite pixels along x and y; fractions are truncated and a zero in
        /// either yields no mesh.
        /// </summary>
        public Vector2 pixels = new Vector2(2,2);
        public Vector2 distance = new Vector2(100,0);
        /// <summary>
        /// Both tints are multiplied by the Graphic's color and sent as _Color and _DstColor.
        /// </summary>
        public Color beginColor = Color.white;
        public Color endColor = Color.white;

        public Sprite sprite
        {
            get => _sprite;
            set
            {
                if (_sprite != value)
                {
                    _sprite = value;
                    _dirty = true;
                    SetAllDirty();
                }
            }
        }

        public Sprite overrideSprite { get; set; }

        [SerializeField] private bool _preserveAspect = true;

        public bool preserveAspect
        {
            get => _preserveAspect;
            set
            {
                if (_preserveAspect != value)
                {
                    _preserveAspect = value;
                    _dirty = true;
                    SetVerticesDirty();
                }
            }
        }

        /// <summary>
        /// Assignments are ignored; set_material installs the one material this graphic uses.
        /// </summary>
        public override Material material { get => _material; set{} }

        public override Texture mainTexture
        {
            get
            {
                if (!sprite)
                {
                    return s_WhiteTexture;
                }

                return sprite.texture;
            }
        }

        /// <summary>
        /// Worked example: a 200 pixels-per-unit sprite on a canvas with 100 reference pixels gives
        /// 2, so a 400-pixel-wide sprite prefers 200 units.
        /// </summary>
        public float pixelsPerUnit
        {
            get
            {
                float spritePixelRate = 100f;
                if (sprite)
                {
                    spritePixelRate = sprite.pixelsPerUnit;
                }

                float referencePixelRate = 100f;
                if (canvas)
                {
                    referencePixelRate = canvas.referencePixelsPerUnit;
                }

                return spritePixelRate / referencePixelRate;
            }
        }

        public float minWidth => 0;

        public float preferredWidth
        {
            get
            {
                if (!sprite)
                {
                    return 0f;
                }

                return sprite.rect.width / pixelsPerUnit;
            }
        }

        public float flexibleWidth => -1;

        public float minHeight => 0;

        public float preferredHeight
        {
            get
            {
                if (!sprite)
                {
                    return 0f;
                }

                return sprite.rect.height / pixelsPerUnit;
            }
        }

        public float flexibleHeight => -1;

        public int layoutPriority => 0;

        protected override void Awake()
        {
            base.Awake();
            if (assetdb.AssetUtils.isGameMode)
            {
                if (shader)
                    shader = Shader.Find(shader.name);
            }

            // Makes the first UpdateGeometry build the grid.
            _dirty = true;
            // The per-piece grid coordinates go in UV channel 1, which the canvas drops unless
            // these extra channels are enabled; they are added to the channels other graphics on
            // the canvas already asked for.
            // Awake with no canvas above (e.g. instantiated without a parent) sets nothing; the
            // canvas it is later put under must enable them itself.
            if (canvas)
                canvas.additionalShaderChannels |= AdditionalCanvasShaderChannels.TexCoord1 | AdditionalCanvasShaderChannels.TexCoord2;
        }

        /// <summary>
        /// Reused between rebuilds; when _dirty is clear, UpdateGeometry uploads the same lists
        /// again.
        /// </summary>
        private readonly List<Vector3> _vertices = new List<Vector3>();

        private readonly List<Vector2> _uvs0 = new List<Vector2>();

        private readonly List<Vector2> _uvs1 = new List<Vector2>();

        private readonly List<int> _indices = new List<int>();

        /// <summary>
        /// A resize or an edit that marks the vertices dirty also marks the grid for rebuilding; a
        /// color change, which marks only the vertices dirty, also reaches the material's tint.
        /// </summary>
        public override void SetVerticesDirty()
        {
            _dirty = true;
            update_material();
            base.SetVerticesDirty();
        }

        protected override void UpdateGeometry()
        {
            rebuild();

            if (_vertices.Count > 0)
            {
                workerMesh.Clear();
                workerMesh.SetVertices(_vertices);
                workerMesh.SetUVs(0,_uvs0);
                workerMesh.SetUVs(1,_uvs1);
                workerMesh.SetIndices(_indices.ToArray(),MeshTopology.Triangles,0);
                canvasRenderer.SetMesh(workerMesh);
            }
            else
            {
                // An empty grid, such as no sprite or cells larger than the sprite, clears the
                // rendered mesh.
                canvasRenderer.Clear();
            }
        }

        /// <summary>
        /// Animated fields reach the material here without a geometry rebuild.
        /// </summary>
        protected override void OnDidApplyAnimationProperties()
        {
            update_material();
        }

        private void clear_vertex()
        {
            _indices.Clear();
            _vertices.Clear();
            _uvs0.Clear();
            _uvs1.Clear();
        }

        private void rebuild()
        {
            if (!_dirty)
            {
                return;
            }

            _dirty = false;
            clear_vertex();

            if (!sprite)
            {
                return;
            }

            // Outer UV holds min u, min v in x, y and max u, max v in z, w.
            Vector4 uv = sprite ? DataUtility.GetOuterUV(sprite) : Vector4.zero;
            Vector4 dimension = get_dimensions(_preserveAspect);
            int w_max = (int)pixels.x;
            int h_max = (int)pixels.y;

            if (h_max == 0 || w_max == 0)
            {
                return;
            }

            // Worked example: a 256×128 sprite with pixels (2,2) gives 128×64 cells; a sprite
            // narrower than one cell gives 0 and the loops add nothing.
            int width_div = (int)(sprite.rect.width / w_max);
            int height_div = (int)(sprite.rect.height / h_max);

            // width_div * height_div 不能超过 16000
            if(width_div * height_div > 16000)
            {
                // 16000 cells are 64000 vertices, below the 65535 a mesh with the default 16-bit
                // index format can address; above that the lists stay empty.
                Debug.LogError(string.Format("mesh overside :{0}",(width_div * height_div)));
                return;
            }

            // Local size of one cell: a 200-unit-wide area split into 100 cells gives rate.x 2.
            Vector2 rate = new Vector2((dimension.z - dimension.x) / width_div, (dimension.w - dimension.y) / height_div);

            Vector2 pix_rate = new Vector2((uv.z - uv.x) / width_div, (uv.w - uv.y) / height_div);

            // Grid step in 0..1, so the cell at x gets x / width_div.
            Vector2 uv_rate = new Vector2(1.0f / width_div,1.0f / height_div);

            Vector2 begin;
            
            Vector2 end;

            Vector2 v_uv_begin;

            Vector2 v_uv_end;

            Vector2 c_uv_begin;

            for (int y = 0; y < height_div; y++)
            {
                for (int x = 0; x < width_div; x++)
                {
                    begin = new Vector2(dimension.x + rate.x * x, dimension.y + rate.y * y);
                    end = new Vector2(dimension.x + rate.x * (x + 1), dimension.y + rate.y * (y + 1));
                    
                    v_uv_begin = new Vector2(uv.x + pix_rate.x * x, uv.y + pix_rate.y * y);
                    v_uv_end = new Vector2(uv.x + pix_rate.x * (x + 1), uv.y + pix_rate.y * (y + 1));
                  
                    // left down 
                    _vertices.Add(new Vector3(begin.x, begin.y));
                    _uvs0.Add(new Vector2(v_uv_begin.x, v_uv_begin.y));
                
                    
                    /// left up
                    _vertices.Add(new Vector3(begin.x, end.y));
                    _uvs0.Add(new Vector2(v_uv_begin.x, v_uv_end.y));

                    /// right up
                    _vertices.Add(new Vector3(end.x, end.y));
                    _uvs0.Add(new Vector2(v_uv_end.x, v_uv_end.y));

                    /// right down
                    _vertices.Add(new Vector3(end.x, begin.y));
                    _uvs0.Add(new Vector2(v_uv_end.x,v_uv_begin.y));

                    // All four corners share the cell's grid coordinate, e.g. x 3 of 4 cells gives
                    // 0.75, so the shader moves each piece as one unit.
                    c_uv_begin = new Vector2(uv_rate.x * x, uv_rate.y * y);
                    _uvs1.Add(c_uv_begin);
                    _uvs1.Add(c_uv_begin);
                    _uvs1.Add(c_uv_begin);
                    _uvs1.Add(c_uv_begin);

                    // Each cell appended four vertices in order, so its first vertex is cell
                    // number × 4; triangles 0-1-2 and 2-3-0 cover the quad.
                    int index = (y * width_div + x) * 4;
                    _indices.Add(index);
                    _indices.Add(index + 1);
                    _indices.Add(index + 2);
                    _indices.Add(index + 2);
                    _indices.Add(index + 3);
                    _indices.Add(index);
                }
            }
        }

        private void set_material()
        {
            if (sprite)
            {
                // Created once from shader and kept; base.material is set so the Graphic's
                // material slot also holds it.
                if (!_material)
                {
                    _material = new Material(shader)
                    {
                        name = "__PIXEL_DISPER_MATERIAL__",
                    };
                    base.material = _material;
                }

                _material.SetTexture("_MainTex",sprite.texture);
                var alphaTexture = sprite.associatedAlphaSplitTexture;

                // Sprites with a separate alpha texture (ETC1 split) switch the shader variant
                // through SPRITE_ETC1.
                if (alphaTexture)
                {
                    _material.SetTexture("_AlphaTex", alphaTexture);
                    _material.EnableKeyword("SPRITE_ETC1");
                }
                else
                {
                    _material.DisableKeyword("SPRITE_ETC1");
                }
                
                _material.SetTexture("_Mask",mask);

                _material.SetTexture("_Gradient",gradient);

                update_material();
            }
        }

        private void update_material()
        {
            // Does nothing until set_material has created the material.
            if (_material)
            {
                _material.SetFloat("_Ratio",ratio);
                // The mesh sets no vertex colors, so the Graphic's color enters through these two
                // products.
                _material.SetColor("_Color",beginColor * color);
                _material.SetColor("_DstColor",endColor * color);
                _material.SetVector("_Distance",distance);
            }
        }

        /// <summary>
        /// Nothing to compute ahead; the preferred sizes are read straight from the sprite.
        /// </summary>
        public void CalculateLayoutInputHorizontal()
        {
        }

        public void CalculateLayoutInputVertical()
        {
        }

        protected override void UpdateMaterial()
        {
            if (sprite)
            {
                // Runs before base.UpdateMaterial so the material it hands to the canvas renderer
                // is already created and filled.
                set_material();
                Texture2D alphaTexture = sprite.associatedAlphaSplitTexture;

                if (alphaTexture)
                {
                    canvasRenderer.SetAlphaTexture(alphaTexture);
                }
            }
            else
            {
                canvasRenderer.SetAlphaTexture(null);
            }

            base.UpdateMaterial();
        }

        public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            if (!sprite)
            {
                return true;
            }

            Vector2 local;
            // This returns whether the screen point lands on the rect's plane, not whether it
            // falls inside the rect, and does no alpha test.
            return RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, eventCamera,
                out local);
        }

        private Vector4 get_dimensions(bool shouldPreserveAspect)
        {
            Vector4 padding = sprite ? DataUtility.GetPadding(sprite) : Vector4.zero;
            Vector2 size = sprite ? new Vector2(sprite.rect.width, sprite.rect.height) : Vector2.zero;

            Rect rect = GetPixelAdjustedRect();

            int spriteW = Mathf.RoundToInt(size.x);
            int spriteH = Mathf.RoundToInt(size.y);

            // Padding as fractions of the sprite size, giving the drawn area inside the rect in
            // 0..1.
            Vector4 v = new Vector4(
                padding.x / spriteW,
                padding.y / spriteH,
                (spriteW - padding.z) / spriteW,
                (spriteH - padding.w) / spriteH);

            if (shouldPreserveAspect && size.sqrMagnitude > 0.0f)
            {
                float spriteRatio = size.x / size.y;
                float rectRatio = rect.width / rect.height;

                // Worked example: rect 200×100, sprite 100×100 at pivot 0.5: spriteRatio 1 < 2, so
                // width becomes 100 and x moves by 50, centring it.
                if (spriteRatio > rectRatio)
                {
                    float oldHeight = rect.height;
                    rect.height = rect.width * (1.0f / spriteRatio);
                    rect.y += (oldHeight - rect.height) * rectTransform.pivot.y;
                }
                else
                {
                    float oldWidth = rect.width;
                    rect.width = rect.height * spriteRatio;
                    rect.x += (oldWidth - rect.width) * rectTransform.pivot.x;
                }
            }

            return new Vector4(
                rect.x + rect.width * v.x,
                rect.y + rect.height * v.y,
                rect.x + rect.width * v.z,
                rect.y + rect.height * v.w);
        }

        public override void SetNativeSize()
        {
            if (sprite)
            {
                float w = sprite.rect.width / pixelsPerUnit;
                float h = sprite.rect.height / pixelsPerUnit;
                // Collapsing the anchors makes sizeDelta equal the actual size.
                rectTransform.anchorMax = rectTransform.anchorMin;
                rectTransform.sizeDelta = new Vector2(w, h);
                SetAllDirty();
            }
        }
        
        bool IImage.enabled
        {
            get => enabled;
            set => enabled = value;
        }

        string IUIElement.name => name;

        Transform IUIElement.transform => transform;
    }
}
