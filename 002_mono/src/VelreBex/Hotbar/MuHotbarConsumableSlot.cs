/*
 * Runs one consumable hotbar slot and routes all of its input back to the owning MuHotbarView by
 * slot index. Initialize stores the owner and index, builds the shortcut letter, and attaches
 * click and drop listeners; flags stop a repeated call from adding them twice. SetContent swaps
 * the icon, quantity and cooldown, and RefreshInteraction and RefreshDropRegistration re-read what
 * the owner currently handles. Left clicks, right-click presses and drops are all forwarded as
 * owner notifications. Enabling, disabling and destroying attach or detach the drag worker and
 * listeners in step with that.
 */
using System;
using mono.ui;
using mono.ui.elements;
using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace VelreBex.Hotbar
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Button), typeof(Dropable))]
    public sealed class MuHotbarConsumableSlot : MonoBehaviour,
        IPointerDownHandler
    {
        /// <summary>
        /// Letters are looked up by slot index; slots past the fourth get an empty label.
        /// </summary>
        static readonly string[] Shortcuts = { "Q", "W", "E", "R" };

        [SerializeField] Button button;
        [SerializeField] Dropable dropTarget;
        [SerializeField] Icon3D icon3D;
        [SerializeField] Text quantityLabel;
        [SerializeField] Image cooldownFill;
        MuHotbarView owner;
        int index;
        bool listenerRegistered;
        bool dropListenerRegistered;
        /// <summary>
        /// hasContent and contentInteractable together decide the button state in
        /// RefreshInteraction.
        /// </summary>
        bool hasContent;
        bool contentInteractable;
        /// <summary>
        /// The last applied icon id, kept so that SetContent reloads the icon only when the id
        /// changes.
        /// </summary>
        string currentIconId;
        Text shortcutLabel;

        /// <summary>
        /// Owner and index must be set before EnsureShortcutLabel, because the label text comes
        /// from the index.
        /// </summary>
        internal void Initialize(MuHotbarView hotbar, int slotIndex)
        {
            owner = hotbar;
            index = slotIndex;
            EnsureShortcutLabel();
            if (button == null) button = GetComponent<Button>();
            if (button != null && !listenerRegistered)
            {
                button.onClick.AddListener(HandleClick);
                listenerRegistered = true;
            }

            if (dropTarget == null) dropTarget = GetComponent<Dropable>();
            if (dropTarget == null)
                dropTarget = gameObject.AddComponent<Dropable>();
            // The flag keeps a second Initialize from registering HandleDrop again on the same
            // Dropable.
            if (!dropListenerRegistered)
            {
                dropTarget.AddListener(HandleDrop);
                dropListenerRegistered = true;
            }

            // The drop worker depends on the owner's handlers, so it is bound here once the owner
            // is known.
            RefreshDropRegistration();
        }

        void EnsureShortcutLabel()
        {
            // A child named "Shortcut" is reused, and a new one is built only when that child is
            // missing or has no Text.
            Transform existing = transform.Find("Shortcut");
            if (existing != null)
                shortcutLabel = existing.GetComponent<Text>();
            if (shortcutLabel == null)
            {
                var go = new GameObject("Shortcut", typeof(RectTransform),
                    typeof(CanvasRenderer), typeof(Text), typeof(Outline));
                go.layer = gameObject.layer;
                go.transform.SetParent(transform, false);
                shortcutLabel = go.GetComponent<Text>();
                shortcutLabel.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
            }

            // The label is pinned to the slot's bottom-left corner: a 20×13 box offset by (7, 26).
            var rect = shortcutLabel.rectTransform;
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.zero;
            rect.anchoredPosition = new Vector2(7f, 26f);
            rect.sizeDelta = new Vector2(20f, 13f);
            rect.pivot = Vector2.zero;
            shortcutLabel.text = index >= 0 && index < Shortcuts.Length
                ? Shortcuts[index] : string.Empty;
            shortcutLabel.fontSize = 11;
            shortcutLabel.fontStyle = FontStyle.Bold;
            shortcutLabel.alignment = TextAnchor.MiddleCenter;
            shortcutLabel.color = Color.white;
            shortcutLabel.resizeTextForBestFit = false;
            shortcutLabel.horizontalOverflow = HorizontalWrapMode.Overflow;
            shortcutLabel.verticalOverflow = VerticalWrapMode.Overflow;
            // Must be non-interactive so the label does not swallow
            // pointer events meant for the slot.
            shortcutLabel.raycastTarget = false;

            var outline = shortcutLabel.GetComponent<Outline>();
            outline.effectColor = new Color(0f, 0f, 0f, .9f);
            outline.effectDistance = new Vector2(1f, -1f);
            outline.useGraphicAlpha = true;
            // Only the first child whose name matches either prefix is activated and raised. The
            // label is raised after it, so the label draws above that backing.
            for (int child = 0; child < transform.childCount; child++)
            {
                Transform candidate = transform.GetChild(child);
                if (candidate.name.StartsWith("Shortcut Backing") ||
                    candidate.name.StartsWith("Shortcut Art"))
                {
                    candidate.gameObject.SetActive(true);
                    candidate.SetAsLastSibling();
                    break;
                }
            }
            shortcutLabel.transform.SetAsLastSibling();
        }

        public void SetContent(string iconId, int quantity, bool interactable)
        {
            // A null id counts as empty, so both clear the icon and skip the quantity.
            bool hasIcon = !string.IsNullOrEmpty(iconId);
            string resolvedIcon = iconId ?? string.Empty;
            if (!string.Equals(currentIconId, resolvedIcon, StringComparison.Ordinal))
            {
                currentIconId = resolvedIcon;
                ApplyIcon(currentIconId);
            }
            hasContent = hasIcon;
            if (quantityLabel != null)
                quantityLabel.text = hasIcon && quantity > 0 ? quantity.ToString() : string.Empty;
            SetInteractable(interactable);
            // An emptied slot also drops any leftover cooldown fill.
            if (!hasIcon) SetCooldown(0f);
        }

        public void Clear()
        {
            SetContent(string.Empty, 0, false);
        }

        public void SetInteractable(bool interactable)
        {
            contentInteractable = interactable;
            RefreshInteraction();
        }

        internal void RefreshInteraction()
        {
            // A filled slot follows the interactable flag it was given. An empty slot stays
            // clickable only while the owner has a consumable click handler.
            if (button != null)
                button.interactable = hasContent
                    ? contentInteractable
                    : owner != null && owner.HasConsumableClickHandler;
        }

        internal void RefreshDropRegistration()
        {
            if (dropTarget == null) return;
            // The worker and the predicate are set as a pair. Both are null when there is no owner
            // or it has no drop handlers, and then the slot takes no drops.
            bool accepts = owner != null && owner.HasConsumableDropHandlers;
            ((IUIDropable)dropTarget).SetWorker(accepts ? DragSystem_Dll.instacne : null,
                accepts ? CanDrop : (Predicate<DragData>)null);
        }

        void OnEnable()
        {
            // This restores the worker that OnDisable removed.
            RefreshDropRegistration();
        }

        void OnDisable()
        {
            if (dropTarget != null)
                ((IUIDropable)dropTarget).SetWorker((DragSystem_Dll)null, (Predicate<DragData>)null);
        }

        public void SetCooldown(float remainingNormalized)
        {
            if (cooldownFill == null) return;
            cooldownFill.fillAmount = Mathf.Clamp01(remainingNormalized);
            // The fill is hidden once it is at or below 0.001, so a cooldown that has just ended
            // leaves no sliver. Example: 1.4 clamps to 1 and stays visible.
            cooldownFill.enabled = cooldownFill.fillAmount > .001f;
        }

        void OnDestroy()
        {
            // Listeners are removed only when the flags show they were added.
            if (dropTarget != null)
            {
                ((IUIDropable)dropTarget).SetWorker((DragSystem_Dll)null, (Predicate<DragData>)null);
                if (dropListenerRegistered)
                    dropTarget.RemoveListener(HandleDrop);
            }
            if (button != null && listenerRegistered)
                button.onClick.RemoveListener(HandleClick);
        }

        void ApplyIcon(string iconId)
        {
            if (icon3D == null) return;
            // The object is switched off while the id changes and switched back on only for a
            // non-empty id, so an empty id leaves the icon hidden.
            icon3D.gameObject.SetActive(false);
            ((IValueField<string>)icon3D).SetValue(iconId ?? string.Empty);
            icon3D.gameObject.SetActive(!string.IsNullOrEmpty(iconId));
        }

        void HandleClick()
        {
            owner?.NotifyConsumableClicked(index);
        }

        // Right-click requests clearing the slot and consumes the press event.
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            if (eventData != null && eventData.button == PointerEventData.InputButton.Right)
            {
                owner?.NotifyConsumableClearRequested(index);
                eventData.Use();
            }
        }

        bool CanDrop(DragData dragData)
        {
            // This is the drop predicate, and it defers to the owner with this slot's index.
            return owner != null && owner.CanAcceptConsumableDrop(index, dragData);
        }

        void HandleDrop(string a, DragData dragData, DropStatus status)
        {
            owner?.NotifyConsumableDrop(index, dragData, status);
        }
    }
}
