// Stand-in for the Unity engine: UnityEngine.EventSystems (UIBehaviour, the event system with a real UI raycast over
// the graphics that take raycasts, event data and the handler interfaces).
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
        public bool IsDestroyed() => this == null;
        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnBeforeTransformParentChanged() { }
        protected virtual void OnTransformParentChanged() { }
        protected virtual void OnDidApplyAnimationProperties() { }
        protected virtual void OnCanvasGroupChanged() { }
        protected virtual void OnCanvasHierarchyChanged() { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public float distance;
        public int depth;
        public Vector2 screenPosition;
        public void Clear() { this = default; }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        public static EventSystem current
        {
            get => s_Systems.Count > 0 ? s_Systems[0] : null;
            // An EventSystem that is not in the list is silently ignored here, whereas Unity logs
            // an error.
            set { int i = s_Systems.IndexOf(value); if (i >= 0) { s_Systems.RemoveAt(i); s_Systems.Insert(0, value); } }
        }
        public GameObject currentSelectedGameObject { get; private set; }
        public bool alreadySelecting { get; private set; }

        protected override void OnEnable() { base.OnEnable(); s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }

        public void SetSelectedGameObject(GameObject selected)
        {
            // Unlike Unity, this stub sends no deselect or select events, and a call made while
            // already selecting returns without Unity's error log.
            if (alreadySelecting || selected == currentSelectedGameObject) return;
            alreadySelecting = true;
            currentSelectedGameObject = selected;
            alreadySelecting = false;
        }

        // every active graphic that takes raycasts and contains the point, topmost first (as a raycaster on each canvas)
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = new List<(Graphic g, Canvas c, List<int> order)>();
            foreach (var g in Graphic.s_Active)
            {
                if (g == null || !g.raycastTarget || !g.IsActive() || g.canvasRenderer.cull) continue;
                var canvas = g.canvas;
                if (canvas == null) continue;
                var cam = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, cam)) continue;
                if (!g.Raycast(eventData.position, cam)) continue;
                hits.Add((g, canvas.rootCanvas, SiblingPath(g.transform)));
            }
            // Unity merges the hits of every raycaster module, physics included, and sorts them by
            // camera, sorting layer, sorting order and graphic depth. This stub ranks graphics
            // only: higher root-canvas sortingOrder first, then the later sibling at the first
            // level where the paths differ, then the deeper object. For example, [0,2] comes
            // before [0,1], and child [0,0] comes before its parent [0].
            hits.Sort((a, b) =>
            {
                int c = b.c.sortingOrder.CompareTo(a.c.sortingOrder);
                if (c != 0) return c;
                for (int i = 0; i < a.order.Count && i < b.order.Count; i++)
                    if (a.order[i] != b.order[i]) return b.order[i].CompareTo(a.order[i]);
                return b.order.Count.CompareTo(a.order.Count);
            });
            for (int i = 0; i < hits.Count; i++)
                raycastResults.Add(new RaycastResult { gameObject = hits[i].g.gameObject, depth = hits.Count - i, screenPosition = eventData.position });
        }
        private static List<int> SiblingPath(Transform t)
        {
            var path = new List<int>();
            for (; t != null; t = t.parent) path.Insert(0, t.GetSiblingIndex());
            return path;
        }

        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        /// <summary>
        /// pointerId is ignored here, and the stub raycasts afresh at the mouse position, whereas
        /// Unity asks the current input module about that pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            var hits = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, hits);
            return hits.Count > 0;
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
        public Camera pressEventCamera { get; set; }
        public Camera enterEventCamera { get; set; }
        public bool dragging { get; set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerMoveHandler { void OnPointerMove(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISubmitHandler { void OnSubmit(BaseEventData eventData); }
}
