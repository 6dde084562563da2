/*
 * Adds a persistent-follow mode on top of Draggable_Dll: setting the int value to 1 lifts the item
 * onto the drag layer, or the root canvas, and keeps it under the mouse every frame, while any
 * other value puts it back. Before lifting, it records the parent, sibling index, rect layout,
 * rotation, scale and raycast and interactable flags, and end_persistent_follow restores them. A
 * static reference lets only one item follow at a time, and starting a new follow ends the
 * previous one. The string value sets a width,height footprint that sizes the lifted item in grid
 * cells.
 */
using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace mono.ui.elements{
    [AddComponentMenu("UI/Draggable",36)]
    [RequireComponent(typeof(RectTransform))]
    public class Draggable : Draggable_Dll,
        IValueField<int>,
        IValueField<string>
    {
        /// <summary>
        /// These hold the snapshot taken in begin_persistent_follow and are read back in
        /// end_persistent_follow.
        /// </summary>
        private RectTransform pickedRect;
        private CanvasGroup pickedCanvasGroup;
        private Graphic pickedHitArea;
        private Transform pickedOriginalParent;
        private int pickedOriginalSiblingIndex;
        private Vector2 pickedOriginalAnchorMin;
        private Vector2 pickedOriginalAnchorMax;
        private Vector2 pickedOriginalPivot;
        private Vector2 pickedOriginalAnchoredPosition;
        private Vector2 pickedOriginalSizeDelta;
        private Vector2 pickedOriginalOffsetMin;
        private Vector2 pickedOriginalOffsetMax;
        private Quaternion pickedOriginalLocalRotation;
        private Vector3 pickedOriginalLocalScale;
        private bool pickedOriginalBlocksRaycasts;
        private bool pickedOriginalInteractable;
        private bool pickedOriginalHitAreaRaycast;
        private bool pickedOriginalDragable;
        /// <summary>
        /// The footprint is 1x1 by default and SetValue(string) never sets it below 1.
        /// </summary>
        private int pickedFootprintWidth = 1;
        private int pickedFootprintHeight = 1;
        private bool persistentFollowing;

        /// <summary>
        /// The single item currently following; cleared when that item ends its follow.
        /// </summary>
        private static Draggable activePersistentFollower;

        /// <summary>
        /// False when no follower is recorded or the recorded one has stopped.
        /// </summary>
        public static bool HasActivePersistentFollow
        {
            get
            {
                return activePersistentFollower != null &&
                    activePersistentFollower.persistentFollowing;
            }
        }

        /// <summary>
        /// Ends the current follow and returns true; returns false when no follower is recorded.
        /// </summary>
        public static bool RestoreActivePersistentFollow()
        {
            if (activePersistentFollower == null)
            {
                return false;
            }

            activePersistentFollower.end_persistent_follow();
            return true;
        }

        public void SetValue(int value)
        {
            // 1 starts following; every other value ends it.
            if (value == 1)
            {
                begin_persistent_follow();
            }
            else
            {
                end_persistent_follow();
            }
        }

        public int GetValue()
        {
            return persistentFollowing ? 1 : 0;
        }

        /// <summary>
        /// Expects "width,height": "2,3" gives 2x3, "0,3" gives 1x3, and null or unparsable input
        /// resets to 1x1.
        /// </summary>
        public void SetValue(string value)
        {
            int width;
            int height;
            if (!try_parse_footprint(value, out width, out height))
            {
                pickedFootprintWidth = 1;
                pickedFootprintHeight = 1;
                return;
            }

            pickedFootprintWidth = Mathf.Max(1, width);
            pickedFootprintHeight = Mathf.Max(1, height);
        }

        string IValueField<string>.GetValue()
        {
            // Returns the same format the setter accepts, for example "2,3".
            return pickedFootprintWidth + "," + pickedFootprintHeight;
        }

        private static bool try_parse_footprint(
            string value,
            out int width,
            out int height)
        {
            width = 1;
            height = 1;
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            var parts = value.Split(',');
            // Requires exactly two comma-separated parts that both parse as integers.
            return parts.Length == 2
                && int.TryParse(parts[0], out width)
                && int.TryParse(parts[1], out height);
        }

        private void begin_persistent_follow()
        {
            // Does nothing when already following or when this component is inactive or disabled.
            if (persistentFollowing || !isActiveAndEnabled)
            {
                return;
            }

            // Returns any other following item to its place first, which keeps a single follower.
            if (activePersistentFollower != null &&
                activePersistentFollower != this)
            {
                activePersistentFollower.end_persistent_follow();
            }

            ensure_picked_references();
            // ensure_picked_references adds a CanvasGroup when missing, so the raycast flags below
            // can always be switched.
            if (pickedRect == null || pickedCanvasGroup == null)
            {
                return;
            }

            var dragParent = resolve_drag_parent();
            // Without a drag layer or a canvas the pick is cancelled and nothing has been changed
            // yet.
            if (dragParent == null)
            {
                Debug.LogError("[POINTER BAG] DragSystem layer is unavailable; item pick was cancelled.");
                return;
            }

            // The snapshot must come before the SetParent and anchor changes below, which
            // overwrite these values.
            pickedOriginalParent = pickedRect.parent;
            pickedOriginalSiblingIndex = pickedRect.GetSiblingIndex();
            pickedOriginalAnchorMin = pickedRect.anchorMin;
            pickedOriginalAnchorMax = pickedRect.anchorMax;
            pickedOriginalPivot = pickedRect.pivot;
            pickedOriginalAnchoredPosition = pickedRect.anchoredPosition;
            pickedOriginalSizeDelta = pickedRect.sizeDelta;
            pickedOriginalOffsetMin = pickedRect.offsetMin;
            pickedOriginalOffsetMax = pickedRect.offsetMax;
            pickedOriginalLocalRotation = pickedRect.localRotation;
            pickedOriginalLocalScale = pickedRect.localScale;
            pickedOriginalBlocksRaycasts = pickedCanvasGroup.blocksRaycasts;
            pickedOriginalInteractable = pickedCanvasGroup.interactable;
            pickedOriginalHitAreaRaycast = pickedHitArea != null && pickedHitArea.raycastTarget;
            pickedOriginalDragable = dragable;

            // Measured before reparenting, because calculate_footprint_size looks for a
            // GridLayoutGroup among the current parents and reads the rect's size in its original
            // layout.
            var footprintSize = calculate_footprint_size();
            pickedRect.SetParent(dragParent, false);
            pickedRect.anchorMin = new Vector2(0.5f, 0.5f);
            pickedRect.anchorMax = new Vector2(0.5f, 0.5f);
            pickedRect.pivot = new Vector2(0.5f, 0.5f);
            pickedRect.sizeDelta = footprintSize;
            pickedRect.localRotation = Quaternion.identity;
            pickedRect.localScale = Vector3.one;
            // Last sibling draws on top of the other children of the drag layer.
            pickedRect.SetAsLastSibling();
            // Turning off raycasts on the item and its hit area lets pointer events reach whatever
            // lies under it while it follows.
            pickedCanvasGroup.blocksRaycasts = false;
            pickedCanvasGroup.interactable = false;
            if (pickedHitArea != null)
            {
                pickedHitArea.raycastTarget = false;
            }
            dragable = false;
            persistentFollowing = true;
            activePersistentFollower = this;
            // Snaps to the pointer at once instead of waiting for the next Update.
            update_pointer_position();
        }

        private void end_persistent_follow()
        {
            if (!persistentFollowing)
            {
                return;
            }

            // Cleared first, so a nested call returns at the guard above.
            persistentFollowing = false;
            if (activePersistentFollower == this)
            {
                activePersistentFollower = null;
            }

            // Layout is restored only while the recorded parent still exists; the flags below are
            // restored either way.
            if (pickedRect != null && pickedOriginalParent != null)
            {
                pickedRect.SetParent(pickedOriginalParent, false);
                pickedRect.anchorMin = pickedOriginalAnchorMin;
                pickedRect.anchorMax = pickedOriginalAnchorMax;
                pickedRect.pivot = pickedOriginalPivot;
                pickedRect.anchoredPosition = pickedOriginalAnchoredPosition;
                pickedRect.sizeDelta = pickedOriginalSizeDelta;
                pickedRect.offsetMin = pickedOriginalOffsetMin;
                pickedRect.offsetMax = pickedOriginalOffsetMax;
                pickedRect.localRotation = pickedOriginalLocalRotation;
                pickedRect.localScale = pickedOriginalLocalScale;
                // Example: a recorded index of 5 under a parent that now has 3 children clamps to
                // 2.
                var clampedIndex = Mathf.Clamp(
                    pickedOriginalSiblingIndex,
                    0,
                    Mathf.Max(0, pickedOriginalParent.childCount - 1));
                pickedRect.SetSiblingIndex(clampedIndex);
            }

            if (pickedCanvasGroup != null)
            {
                pickedCanvasGroup.blocksRaycasts = pickedOriginalBlocksRaycasts;
                pickedCanvasGroup.interactable = pickedOriginalInteractable;
            }
            if (pickedHitArea != null)
            {
                pickedHitArea.raycastTarget = pickedOriginalHitAreaRaycast;
            }
            dragable = pickedOriginalDragable;
            // A null parent marks the snapshot as used.
            pickedOriginalParent = null;
        }

        private void Update()
        {
            if (persistentFollowing)
            {
                update_pointer_position();
            }
        }

        protected override void OnDisable()
        {
            // Ending the follow before the base OnDisable returns a disabled item to its original
            // parent.
            end_persistent_follow();
            base.OnDisable();
        }

        private void ensure_picked_references()
        {
            if (pickedRect == null)
            {
                pickedRect = transform as RectTransform;
            }
            if (pickedCanvasGroup == null)
            {
                pickedCanvasGroup = GetComponent<CanvasGroup>();
            }
            if (pickedCanvasGroup == null)
            {
                pickedCanvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            if (pickedHitArea == null)
            {
                pickedHitArea = GetComponent<Graphic>();
            }
        }

        private Transform resolve_drag_parent()
        {
            // Prefers the drag system's layer, then the root canvas of the nearest parent Canvas;
            // null means begin_persistent_follow logs an error and aborts.
            var dragSystem = DragSystem_Dll.instacne;
            if (dragSystem != null && dragSystem.layer != null)
            {
                return dragSystem.layer;
            }

            var canvas = GetComponentInParent<Canvas>();
            return canvas != null ? canvas.rootCanvas.transform : null;
        }

        private Vector2 calculate_footprint_size()
        {
            var grid = GetComponentInParent<GridLayoutGroup>();
            if (grid != null)
            {
                // Example: cell 80x80, spacing 4x4 and footprint 2x3 give 164 x 248; without a
                // grid, the rect's own size is multiplied by the footprint.
                return new Vector2(
                    grid.cellSize.x * pickedFootprintWidth + grid.spacing.x * (pickedFootprintWidth - 1),
                    grid.cellSize.y * pickedFootprintHeight + grid.spacing.y * (pickedFootprintHeight - 1));
            }

            var size = pickedRect.rect.size;
            return new Vector2(
                size.x * pickedFootprintWidth,
                size.y * pickedFootprintHeight);
        }

        private void update_pointer_position()
        {
            // Reads the current parent, which is the drag parent while following.
            var dragParent = pickedRect == null ? null : pickedRect.parent as RectTransform;
            if (dragParent == null)
            {
                return;
            }

            var canvas = dragParent.GetComponentInParent<Canvas>();
            // Overlay canvases need a null camera for the screen-to-local conversion; other render
            // modes use the canvas camera.
            var eventCamera = canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay
                ? null
                : canvas.worldCamera;
            Vector2 localPoint;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    dragParent,
                    Input.mousePosition,
                    eventCamera,
                    out localPoint))
            {
                // The local point becomes the anchoredPosition of the center-anchored item; if the
                // point cannot be converted, the item stays where it was.
                pickedRect.anchoredPosition = localPoint;
            }
        }
    }
}
