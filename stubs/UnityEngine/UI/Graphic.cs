// Stand-in for the Unity engine: UnityEngine.UI graphics. The mesh chain is real: SetVerticesDirty/SetMaterialDirty
// queue the graphic in CanvasUpdateRegistry; its rebuild calls OnPopulateMesh, then every IMeshModifier on the object,
// and hands the mesh to the CanvasRenderer.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface IMeshModifier { void ModifyMesh(Mesh mesh); void ModifyMesh(VertexHelper verts); }
    public interface IMaterialModifier { Material GetModifiedMaterial(Material baseMaterial); }

    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        internal static readonly List<Graphic> s_Active = new List<Graphic>();
        private static Material s_DefaultUI;
        protected static Material s_DefaultUIMaterial => s_DefaultUI ??= new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
        protected static Texture2D s_WhiteTexture => Texture2D.whiteTexture;
        protected static Mesh s_Mesh;
        protected static Mesh workerMesh => s_Mesh ??= new Mesh { name = "Shared UI Mesh" };
        private static readonly VertexHelper s_VertexHelper = new VertexHelper();

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        private CanvasRenderer m_CanvasRenderer;
        private bool m_VertsDirty, m_MaterialDirty;
        private UnityAction m_OnDirtyLayoutCallback, m_OnDirtyVertsCallback;

        /// <summary>
        /// Never read in this stub; in Unity, when this is true, UpdateGeometry takes the legacy
        /// path that hands a Mesh to the mesh modifiers instead of a VertexHelper.
        /// </summary>
        protected bool useLegacyMeshGeneration { get; set; }
        public virtual Color color { get => m_Color; set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer => m_CanvasRenderer != null ? m_CanvasRenderer : m_CanvasRenderer = GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
        public virtual Material defaultMaterial => s_DefaultUIMaterial;
        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultMaterial;
            set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); }
        }
        public virtual Material materialForRendering
        {
            get
            {
                var m = material;
                var mods = new List<IMaterialModifier>();
                GetComponents(mods);
                foreach (var mod in mods)
                    if (!(mod is Behaviour b) || b.enabled) m = mod.GetModifiedMaterial(m);
                return m;
            }
        }
        public virtual Texture mainTexture => s_WhiteTexture;

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        public virtual void SetLayoutDirty()
        {
            if (!IsActive()) return;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            m_OnDirtyLayoutCallback?.Invoke();
        }
        public virtual void SetVerticesDirty()
        {
            if (!IsActive()) return;
            m_VertsDirty = true;
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
            m_OnDirtyVertsCallback?.Invoke();
        }
        public virtual void SetMaterialDirty()
        {
            if (!IsActive()) return;
            m_MaterialDirty = true;
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
        }
        public void RegisterDirtyLayoutCallback(UnityAction action) { m_OnDirtyLayoutCallback += action; }
        public void UnregisterDirtyLayoutCallback(UnityAction action) { m_OnDirtyLayoutCallback -= action; }
        public void RegisterDirtyVerticesCallback(UnityAction action) { m_OnDirtyVertsCallback += action; }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Active.Contains(this)) s_Active.Add(this);
            SetAllDirty();
        }
        protected override void OnDisable()
        {
            s_Active.Remove(this);
            CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);
            if (canvasRenderer != null) canvasRenderer.Clear();
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }
        protected override void OnDestroy() { s_Active.Remove(this); base.OnDestroy(); }
        /// <summary>
        /// Unity marks only the vertices when this runs during a layout rebuild; this stub always
        /// marks layout dirty as well.
        /// </summary>
        protected override void OnRectTransformDimensionsChange() { if (gameObject.activeInHierarchy) { SetVerticesDirty(); SetLayoutDirty(); } }
        protected override void OnTransformParentChanged() { base.OnTransformParentChanged(); if (IsActive()) SetAllDirty(); }
        protected override void OnDidApplyAnimationProperties() { SetAllDirty(); }

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (canvasRenderer == null || canvasRenderer.cull) return;
            if (update != CanvasUpdate.PreRender) return;
            if (m_VertsDirty) { UpdateGeometry(); m_VertsDirty = false; }
            if (m_MaterialDirty) { UpdateMaterial(); m_MaterialDirty = false; }
        }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }

        protected virtual void UpdateMaterial()
        {
            if (!IsActive()) return;
            canvasRenderer.materialCount = 1;
            canvasRenderer.SetMaterial(materialForRendering, 0);
            canvasRenderer.SetTexture(mainTexture);
        }
        protected virtual void UpdateGeometry()
        {
            var r = rectTransform != null ? rectTransform.rect : default;
            if (r.width >= 0 && r.height >= 0) OnPopulateMesh(s_VertexHelper);
            else s_VertexHelper.Clear();
            var mods = new List<IMeshModifier>();
            GetComponents(mods);
            foreach (var mod in mods)
                if (!(mod is Behaviour b) || b.enabled) mod.ModifyMesh(s_VertexHelper);
            s_VertexHelper.FillMesh(workerMesh);
            canvasRenderer.SetMesh(workerMesh);
        }
        // a quad over the rect in the graphic's color
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            var v = new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(v.x, v.y), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(v.x, v.w), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(v.z, v.w), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(v.z, v.y), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
        /// <summary>
        /// Gives the rect unrounded; Unity snaps it to whole pixels when the canvas is pixel
        /// perfect and not in world space.
        /// </summary>
        public Rect GetPixelAdjustedRect() => rectTransform != null ? rectTransform.rect : default;
        public virtual void SetNativeSize() { }

        // the point is inside unless a raycast filter on the object or its parents refuses it
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            // Unlike Unity, the parent walk never stops early: Unity ends it after a canvas that
            // overrides sorting or a canvas group that ignores parent groups.
            if (!isActiveAndEnabled) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var filters = new List<ICanvasRaycastFilter>();
                t.GetComponents(filters);
                foreach (var f in filters)
                {
                    if (f is Behaviour b && !b.enabled) continue;
                    if (!f.IsRaycastLocationValid(sp, eventCamera)) return false;
                }
            }
            return true;
        }

        // no tweening engine: the color or alpha is set at once
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true); }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            var c = canvasRenderer.GetColor();
            if (useRGB) { c.r = targetColor.r; c.g = targetColor.g; c.b = targetColor.b; }
            if (useAlpha) c.a = targetColor.a;
            canvasRenderer.SetColor(c);
        }
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }

        Transform ICanvasElement.transform => transform;
        bool ICanvasElement.IsDestroyed() => IsDestroyed();
    }

    public abstract class MaskableGraphic : Graphic, IMaterialModifier
    {
        [SerializeField] private bool m_Maskable = true;
        protected bool m_ShouldRecalculateStencil = true;
        protected int m_StencilValue;
        [System.NonSerialized] protected Material m_MaskMaterial;
        public bool maskable { get => m_Maskable; set { if (m_Maskable == value) return; m_Maskable = value; m_ShouldRecalculateStencil = true; SetMaterialDirty(); } }
        /// <summary>
        /// Returns the base material unchanged; Unity's MaskableGraphic swaps in a stencil material
        /// when the graphic is maskable and sits under an enabled Mask.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
        protected override void OnEnable() { base.OnEnable(); m_ShouldRecalculateStencil = true; }
        protected override void OnDisable() { m_ShouldRecalculateStencil = true; StencilMaterial.Remove(m_MaskMaterial); m_MaskMaterial = null; base.OnDisable(); }
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        private Graphic m_Graphic;
        protected Graphic graphic => m_Graphic != null ? m_Graphic : m_Graphic = GetComponent<Graphic>();
        protected override void OnEnable() { base.OnEnable(); if (graphic != null) graphic.SetVerticesDirty(); }
        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); base.OnDisable(); }
        protected override void OnDidApplyAnimationProperties() { if (graphic != null) graphic.SetVerticesDirty(); base.OnDidApplyAnimationProperties(); }
        public abstract void ModifyMesh(VertexHelper vh);
        public virtual void ModifyMesh(Mesh mesh) { using (var vh = new VertexHelper(mesh)) { ModifyMesh(vh); vh.FillMesh(mesh); } }
    }

    // adds a copy of every vertex, moved by effectDistance and tinted by effectColor, behind the original
    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] private bool m_UseGraphicAlpha = true;
        public Color effectColor { get => m_EffectColor; set { m_EffectColor = value; if (graphic != null) graphic.SetVerticesDirty(); } }
        public Vector2 effectDistance { get => m_EffectDistance; set { m_EffectDistance = value; if (graphic != null) graphic.SetVerticesDirty(); } }
        public bool useGraphicAlpha { get => m_UseGraphicAlpha; set { m_UseGraphicAlpha = value; if (graphic != null) graphic.SetVerticesDirty(); } }

        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                var vt = verts[i];
                verts.Add(vt);
                var p = vt.position; p.x += x; p.y += y; vt.position = p;
                var c = color;
                if (m_UseGraphicAlpha) c.a = (byte)(c.a * verts[i].color.a / 255);
                vt.color = c;
                verts[i] = vt;
            }
        }
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var output = new List<UIVertex>();
            vh.GetUIVertexStream(output);
            ApplyShadow(output, effectColor, 0, output.Count, effectDistance.x, effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(output);
        }
    }

    // four shadows, one at each diagonal of effectDistance
    public class Outline : Shadow
    {
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            int n = verts.Count, start = 0, end = n;
            ApplyShadow(verts, effectColor, start, end, effectDistance.x, effectDistance.y);
            start = end; end = verts.Count;
            ApplyShadow(verts, effectColor, start, end, effectDistance.x, -effectDistance.y);
            start = end; end = verts.Count;
            ApplyShadow(verts, effectColor, start, end, -effectDistance.x, effectDistance.y);
            start = end; end = verts.Count;
            ApplyShadow(verts, effectColor, start, end, -effectDistance.x, -effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }
}
