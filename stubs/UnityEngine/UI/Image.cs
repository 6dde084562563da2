// Stand-in for the Unity engine: Image and RawImage (sprite or texture quads) and the sprite data helpers.
using UnityEngine.EventSystems;
using UnityEngine.Sprites;

namespace UnityEngine.UI
{
    public class Image : MaskableGraphic, ILayoutElement, ICanvasRaycastFilter
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        private static Material s_ETC1DefaultUI;
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect;
        [SerializeField] private float m_FillAmount = 1.0f;
        private Sprite m_OverrideSprite;

        public static Material defaultETC1GraphicMaterial => s_ETC1DefaultUI ??= new Material(Shader.Find("UI/DefaultETC1")) { name = "Default UI ETC1 Material" };
        public Sprite sprite { get => m_Sprite; set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite { get => activeSprite; set { if (m_OverrideSprite == value) return; m_OverrideSprite = value; SetAllDirty(); } }
        protected Sprite activeSprite => m_OverrideSprite != null ? m_OverrideSprite : sprite;
        public Type type { get => m_Type; set { if (m_Type == value) return; m_Type = value; SetVerticesDirty(); } }
        public bool preserveAspect { get => m_PreserveAspect; set { if (m_PreserveAspect == value) return; m_PreserveAspect = value; SetVerticesDirty(); } }
        public float fillAmount { get => m_FillAmount; set { value = Mathf.Clamp01(value); if (m_FillAmount == value) return; m_FillAmount = value; SetVerticesDirty(); } }
        public bool hasBorder => activeSprite != null && activeSprite.border.sqrMagnitude > 0f;
        public float pixelsPerUnit
        {
            get
            {
                float spritePpu = activeSprite != null ? activeSprite.pixelsPerUnit : 100f;
                float refPpu = canvas != null ? canvas.referencePixelsPerUnit : 100f;
                return spritePpu / refPpu;
            }
        }
        public override Texture mainTexture => activeSprite != null ? activeSprite.texture : (material != null && material.mainTexture != null ? material.mainTexture : s_WhiteTexture);

        // the sprite's quad over the rect (its outer uv), kept to the sprite's aspect if asked
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            // Every type is drawn as this one simple quad; Unity's Image builds sliced, tiled and
            // filled meshes for the other types and cuts filled ones by fillAmount.
            if (activeSprite == null) { base.OnPopulateMesh(toFill); return; }
            var uv = DataUtility.GetOuterUV(activeSprite);
            var d = GetDrawingDimensions(preserveAspect);
            Color32 c = color;
            toFill.Clear();
            toFill.AddVert(new Vector3(d.x, d.y), c, new Vector2(uv.x, uv.y));
            toFill.AddVert(new Vector3(d.x, d.w), c, new Vector2(uv.x, uv.w));
            toFill.AddVert(new Vector3(d.z, d.w), c, new Vector2(uv.z, uv.w));
            toFill.AddVert(new Vector3(d.z, d.y), c, new Vector2(uv.z, uv.y));
            toFill.AddTriangle(0, 1, 2);
            toFill.AddTriangle(2, 3, 0);
        }

        // the drawn area (xMin, yMin, xMax, yMax) in the rect, shrunk around the pivot to the sprite's aspect if asked
        protected Vector4 GetDrawingDimensions(bool shouldPreserveAspect)
        {
            var r = GetPixelAdjustedRect();
            var size = activeSprite == null ? Vector2.zero : activeSprite.rect.size;
            if (shouldPreserveAspect && size.y > 0 && r.height > 0)
            {
                float ratio = size.x / size.y, rectRatio = r.width / r.height;
                var pivot = rectTransform.pivot;
                if (ratio > rectRatio) { float h = r.width / ratio; r.y += (r.height - h) * pivot.y; r.height = h; }
                else { float w = r.height * ratio; r.x += (r.width - w) * pivot.x; r.width = w; }
            }
            return new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);
        }

        public override void SetNativeSize()
        {
            if (activeSprite == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(activeSprite.rect.width / pixelsPerUnit, activeSprite.rect.height / pixelsPerUnit);
            SetAllDirty();
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => 0;
        public virtual float preferredWidth => activeSprite == null ? 0 : activeSprite.rect.size.x / pixelsPerUnit;
        public virtual float flexibleWidth => -1;
        public virtual float minHeight => 0;
        public virtual float preferredHeight => activeSprite == null ? 0 : activeSprite.rect.size.y / pixelsPerUnit;
        public virtual float flexibleHeight => -1;
        public virtual int layoutPriority => 0;
        /// <summary>
        /// Always true here; Unity's Image tests the sprite's pixel alpha when
        /// alphaHitTestMinimumThreshold is above zero.
        /// </summary>
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) => true;
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
        public Texture texture { get => m_Texture; set { if (m_Texture == value) return; m_Texture = value; SetVerticesDirty(); SetMaterialDirty(); } }
        public Rect uvRect { get => m_UVRect; set { if (m_UVRect == value) return; m_UVRect = value; SetVerticesDirty(); } }
        public override Texture mainTexture => m_Texture != null ? m_Texture : (material != null && material.mainTexture != null ? material.mainTexture : s_WhiteTexture);

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(m_UVRect.xMin, m_UVRect.yMin));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(m_UVRect.xMin, m_UVRect.yMax));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(m_UVRect.xMax, m_UVRect.yMax));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(m_UVRect.xMax, m_UVRect.yMin));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
        public override void SetNativeSize()
        {
            if (m_Texture == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(m_Texture.width * uvRect.width, m_Texture.height * uvRect.height);
        }
    }

    /// <summary>
    /// Clips nothing in this stub: Unity's Mask also sets up stencil masking through its graphic's
    /// material and refuses raycasts outside its rect, neither of which happens here.
    /// </summary>
    public class Mask : UIBehaviour
    {
        [SerializeField] private bool m_ShowMaskGraphic = true;
        public bool showMaskGraphic { get => m_ShowMaskGraphic; set { if (m_ShowMaskGraphic == value) return; m_ShowMaskGraphic = value; var g = GetComponent<Graphic>(); if (g != null) g.SetMaterialDirty(); } }
        public RectTransform rectTransform => transform as RectTransform;
        public Graphic graphic => GetComponent<Graphic>();
        public virtual bool MaskEnabled() => IsActive() && graphic != null;
    }
}

namespace UnityEngine.Sprites
{
    // the sprite's uv and border numbers (x, y, z, w = left, bottom, right, top)
    public static class DataUtility
    {
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            if (sprite == null || sprite.texture == null) return new Vector4(0, 0, 1, 1);
            var t = sprite.textureRect; float w = sprite.texture.width, h = sprite.texture.height;
            return new Vector4(t.xMin / w, t.yMin / h, t.xMax / w, t.yMax / h);
        }
        public static Vector4 GetInnerUV(Sprite sprite)
        {
            if (sprite == null || sprite.texture == null) return Vector4.zero;
            var t = sprite.textureRect; var b = sprite.border; float w = sprite.texture.width, h = sprite.texture.height;
            return new Vector4((t.xMin + b.x) / w, (t.yMin + b.y) / h, (t.xMax - b.z) / w, (t.yMax - b.w) / h);
        }
        // the stand-in's sprites are never trimmed: the texture rect is the whole sprite rect
        public static Vector4 GetPadding(Sprite sprite) => Vector4.zero;
        public static Vector2 GetMinSize(Sprite sprite) => sprite == null ? Vector2.zero : new Vector2(sprite.border.x + sprite.border.z, sprite.border.y + sprite.border.w);
    }
}
