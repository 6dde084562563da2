// Stand-in for the Unity engine: the canvas update loop (CanvasUpdateRegistry, run from Canvas.willRenderCanvases)
// and the layout system (layout interfaces, LayoutUtility, LayoutRebuilder, ContentSizeFitter), doing the real passes.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// CanvasUpdateRegistry subscribes to Canvas.willRenderCanvases and, each time it fires, does
    /// three things: it rebuilds its layout queue (shallowest transform first, through Prelayout to
    /// PostLayout), then its graphic queue (through PreRender and LatePreRender), then empties
    /// both. MarkLayoutForRebuild feeds the layout queue with LayoutRebuilders, and
    /// ContentSizeFitter takes part in their pass by sizing its rect from LayoutUtility values.
    /// </summary>
    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        void LayoutComplete();
        void GraphicUpdateComplete();
        bool IsDestroyed();
    }

    public class CanvasUpdateRegistry
    {
        private static readonly CanvasUpdateRegistry s_Instance = new CanvasUpdateRegistry();
        private bool m_PerformingLayoutUpdate, m_PerformingGraphicUpdate;
        private readonly List<ICanvasElement> m_LayoutRebuildQueue = new List<ICanvasElement>();
        private readonly List<ICanvasElement> m_GraphicRebuildQueue = new List<ICanvasElement>();

        protected CanvasUpdateRegistry() { Canvas.willRenderCanvases += PerformUpdate; }
        public static CanvasUpdateRegistry instance => s_Instance;

        private static bool Alive(ICanvasElement e) => e is Object o ? o != null : !e.IsDestroyed();
        private static int ParentCount(Transform t) { int n = 0; for (t = t?.parent; t != null; t = t.parent) n++; return n; }

        private void PerformUpdate()
        {
            m_PerformingLayoutUpdate = true;
            m_LayoutRebuildQueue.RemoveAll(e => !Alive(e));
            m_LayoutRebuildQueue.Sort((a, b) => ParentCount(a.transform).CompareTo(ParentCount(b.transform)));
            for (int i = 0; i <= (int)CanvasUpdate.PostLayout; i++)
                for (int j = 0; j < m_LayoutRebuildQueue.Count; j++)
                {
                    try { if (Alive(m_LayoutRebuildQueue[j])) m_LayoutRebuildQueue[j].Rebuild((CanvasUpdate)i); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            foreach (var e in m_LayoutRebuildQueue) e.LayoutComplete();
            m_LayoutRebuildQueue.Clear();
            m_PerformingLayoutUpdate = false;

            // No clipping pass runs between the layout and graphic passes here, unlike Unity,
            // which culls its registered clippers at this point.
            m_PerformingGraphicUpdate = true;
            m_GraphicRebuildQueue.RemoveAll(e => !Alive(e));
            for (int i = (int)CanvasUpdate.PreRender; i < (int)CanvasUpdate.MaxUpdateValue; i++)
                for (int j = 0; j < m_GraphicRebuildQueue.Count; j++)
                {
                    try { if (Alive(m_GraphicRebuildQueue[j])) m_GraphicRebuildQueue[j].Rebuild((CanvasUpdate)i); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            foreach (var e in m_GraphicRebuildQueue) e.GraphicUpdateComplete();
            m_GraphicRebuildQueue.Clear();
            m_PerformingGraphicUpdate = false;
        }

        public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element) { TryRegisterCanvasElementForLayoutRebuild(element); }
        public static bool TryRegisterCanvasElementForLayoutRebuild(ICanvasElement element)
        {
            if (s_Instance.m_LayoutRebuildQueue.Contains(element) || s_Instance.m_PerformingLayoutUpdate) return false;
            s_Instance.m_LayoutRebuildQueue.Add(element);
            return true;
        }
        public static void RegisterCanvasElementForGraphicRebuild(ICanvasElement element) { TryRegisterCanvasElementForGraphicRebuild(element); }
        public static bool TryRegisterCanvasElementForGraphicRebuild(ICanvasElement element)
        {
            // An element already in the queue still returns true here, unlike Unity, which returns
            // false when the element was already queued.
            if (s_Instance.m_PerformingGraphicUpdate) return false;
            if (!s_Instance.m_GraphicRebuildQueue.Contains(element)) s_Instance.m_GraphicRebuildQueue.Add(element);
            return true;
        }
        public static void UnRegisterCanvasElementForRebuild(ICanvasElement element)
        {
            if (s_Instance.m_PerformingLayoutUpdate || s_Instance.m_PerformingGraphicUpdate) return;
            s_Instance.m_LayoutRebuildQueue.Remove(element);
            s_Instance.m_GraphicRebuildQueue.Remove(element);
        }
        public static bool IsRebuildingLayout() => s_Instance.m_PerformingLayoutUpdate;
    }

    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }
    public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
    public interface ILayoutGroup : ILayoutController { }
    public interface ILayoutSelfController : ILayoutController { }
    public interface ILayoutIgnorer { bool ignoreLayout { get; } }

    public static class LayoutUtility
    {
        public static float GetMinWidth(RectTransform rect) => GetLayoutProperty(rect, e => e.minWidth, 0);
        public static float GetPreferredWidth(RectTransform rect) => Mathf.Max(GetLayoutProperty(rect, e => e.minWidth, 0), GetLayoutProperty(rect, e => e.preferredWidth, 0));
        public static float GetMinHeight(RectTransform rect) => GetLayoutProperty(rect, e => e.minHeight, 0);
        public static float GetPreferredHeight(RectTransform rect) => Mathf.Max(GetLayoutProperty(rect, e => e.minHeight, 0), GetLayoutProperty(rect, e => e.preferredHeight, 0));
        // the largest value among the enabled layout elements of the highest priority; negative values are unset
        private static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            if (rect == null) return 0;
            float min = defaultValue; int maxPriority = int.MinValue;
            var list = new List<ILayoutElement>();
            rect.GetComponents(list);
            foreach (var layoutComp in list)
            {
                if (layoutComp is Behaviour b && !b.isActiveAndEnabled) continue;
                int priority = layoutComp.layoutPriority;
                if (priority < maxPriority) continue;
                float prop = property(layoutComp);
                if (prop < 0) continue;
                if (priority > maxPriority) { min = prop; maxPriority = priority; }
                else if (prop > min) min = prop;
            }
            return min;
        }
    }

    // computes the layout of a tree of rect transforms: the inputs children first, then the controllers parents first
    public class LayoutRebuilder : ICanvasElement
    {
        private RectTransform m_ToRebuild;
        private LayoutRebuilder(RectTransform controller) { m_ToRebuild = controller; }
        public Transform transform => m_ToRebuild;
        public bool IsDestroyed() => m_ToRebuild == null;
        public void LayoutComplete() { }
        public void GraphicUpdateComplete() { }
        public override bool Equals(object obj) => obj is LayoutRebuilder r && r.m_ToRebuild == m_ToRebuild;
        public override int GetHashCode() => m_ToRebuild != null ? m_ToRebuild.GetHashCode() : 0;

        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { new LayoutRebuilder(layoutRoot).Rebuild(CanvasUpdate.Layout); }

        public void Rebuild(CanvasUpdate executing)
        {
            if (executing != CanvasUpdate.Layout) return;
            PerformLayoutCalculation(m_ToRebuild, e => e.CalculateLayoutInputHorizontal());
            PerformLayoutControl(m_ToRebuild, c => c.SetLayoutHorizontal());
            PerformLayoutCalculation(m_ToRebuild, e => e.CalculateLayoutInputVertical());
            PerformLayoutControl(m_ToRebuild, c => c.SetLayoutVertical());
        }

        private static List<T> Enabled<T>(Component c) where T : class
        {
            var list = new List<T>();
            c.GetComponents(list);
            list.RemoveAll(x => x is Behaviour b && !b.isActiveAndEnabled);
            return list;
        }
        private static void PerformLayoutControl(RectTransform rect, Action<ILayoutController> action)
        {
            if (rect == null) return;
            var controllers = Enabled<ILayoutController>(rect);
            if (controllers.Count > 0)
            {
                // the self-controllers first, then the groups that place the children
                foreach (var c in controllers) if (c is ILayoutSelfController) action(c);
                foreach (var c in controllers) if (!(c is ILayoutSelfController)) action(c);
                for (int i = 0; i < rect.childCount; i++) PerformLayoutControl(rect.GetChild(i) as RectTransform, action);
            }
        }
        private static void PerformLayoutCalculation(RectTransform rect, Action<ILayoutElement> action)
        {
            if (rect == null) return;
            var elements = Enabled<ILayoutElement>(rect);
            if (elements.Count > 0 || rect.GetComponent<ILayoutGroup>() != null)
            {
                for (int i = 0; i < rect.childCount; i++) PerformLayoutCalculation(rect.GetChild(i) as RectTransform, action);
                foreach (var e in elements) action(e);
            }
        }

        // queues the top of the chain of layout groups above the rect (or the rect itself when it controls its layout)
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (rect == null || rect.gameObject == null) return;
            var layoutRoot = rect;
            for (var parent = rect.parent as RectTransform; parent != null; parent = parent.parent as RectTransform)
            {
                if (Enabled<ILayoutGroup>(parent).Count == 0) break;
                layoutRoot = parent;
            }
            if (layoutRoot == rect && Enabled<ILayoutController>(rect).Count == 0) return;
            CanvasUpdateRegistry.TryRegisterCanvasElementForLayoutRebuild(new LayoutRebuilder(layoutRoot));
        }
    }

    // sizes its rect transform to the layout's min or preferred size
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        [SerializeField] private FitMode m_HorizontalFit, m_VerticalFit;
        public FitMode horizontalFit { get => m_HorizontalFit; set { if (m_HorizontalFit == value) return; m_HorizontalFit = value; SetDirty(); } }
        public FitMode verticalFit { get => m_VerticalFit; set { if (m_VerticalFit == value) return; m_VerticalFit = value; SetDirty(); } }
        private RectTransform rectTransform => transform as RectTransform;

        protected override void OnEnable() { base.OnEnable(); SetDirty(); }
        protected override void OnDisable() { LayoutRebuilder.MarkLayoutForRebuild(rectTransform); base.OnDisable(); }
        protected override void OnRectTransformDimensionsChange() { SetDirty(); }
        private void HandleSelfFittingAlongAxis(int axis)
        {
            var fitting = axis == 0 ? horizontalFit : verticalFit;
            if (fitting == FitMode.Unconstrained) return;
            float size = fitting == FitMode.MinSize
                ? (axis == 0 ? LayoutUtility.GetMinWidth(rectTransform) : LayoutUtility.GetMinHeight(rectTransform))
                : (axis == 0 ? LayoutUtility.GetPreferredWidth(rectTransform) : LayoutUtility.GetPreferredHeight(rectTransform));
            rectTransform.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
        }
        public virtual void SetLayoutHorizontal() { HandleSelfFittingAlongAxis(0); }
        public virtual void SetLayoutVertical() { HandleSelfFittingAlongAxis(1); }
        protected void SetDirty() { if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(rectTransform); }
    }

    // holds the grid's cell size and spacing
    public class GridLayoutGroup : UIBehaviour
    {
        /// <summary>
        /// Only the cell size and spacing are held here: the class is no layout group, so it places
        /// no children and MarkLayoutForRebuild never treats it as one, unlike Unity's
        /// GridLayoutGroup, which arranges its children into cells.
        /// </summary>
        [SerializeField] private Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] private Vector2 m_Spacing = Vector2.zero;
        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
    }
}
