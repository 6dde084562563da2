/*
 * Runs a hotbar utility button that reports clicks to its MuHotbarView by buttonId, swaps a toggle
 * icon between two textures and shows a hover tooltip. Initialize must run first to resolve the
 * Button, hook HandleClick and show the inactive texture. A single tooltip object is shared by
 * every instance through static fields. EnsureTooltip builds it once under the root canvas, and
 * ShowTooltip sizes and places it above whichever button the pointer entered and records that
 * button as tooltipOwner. HideTooltip acts only for that owner, so one button cannot hide a
 * tooltip another is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace VelreBex.Hotbar
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Button))]
    public sealed class MuHotbarUtilityButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private const float TooltipGap = 8f;
        private const float TooltipHorizontalPadding = 12f;
        private const float TooltipMinimumWidth = 72f;
        private const float TooltipMaximumWidth = 220f;
        private const float TooltipHeight = 32f;
        /// <summary>
        /// Sorting order for the tooltip's own override canvas, so it draws over canvases with
        /// lower orders.
        /// </summary>
        private const int TooltipSortingOrder = 32700;
        private const string TooltipBackgroundResource = "PC/TOOLTIP-HOTBAR";
        /// <summary>
        /// The button whose text the shared tooltip currently shows, or null when it is hidden.
        /// </summary>
        private static MuHotbarUtilityButton tooltipOwner;
        private static RectTransform tooltipRoot;
        private static Text tooltipLabel;
        /// <summary>
        /// Reused buffer for GetWorldCorners, filled in Unity's bottom-left, top-left, top-right,
        /// bottom-right order.
        /// </summary>
        private static readonly Vector3[] TooltipCorners = new Vector3[4];

        [SerializeField] private int buttonId;
        [SerializeField] private Button button;
        [SerializeField] private RawImage stateGraphic;
        [SerializeField] private Texture inactiveTexture;
        [SerializeField] private Texture activeTexture;
        private MuHotbarView owner;
        private bool listenerRegistered;
        private RawImage toggleIcon;
        /// <summary>
        /// Limits the missing-texture error to once per run of missing textures. It resets when a
        /// texture is found, so a later gap logs again.
        /// </summary>
        private bool missingTextureReported;
        private string tooltipText;

        public int ButtonId { get { return buttonId; } }

        /// <summary>
        /// listenerRegistered keeps repeated calls from adding HandleClick twice.
        /// </summary>
        internal void Initialize(MuHotbarView hotbar)
        {
            owner = hotbar;
            if (button == null)
                button = GetComponent<Button>();
            if (button != null && !listenerRegistered)
            {
                button.onClick.AddListener(HandleClick);
                listenerRegistered = true;
            }
            SetToggleVisual(false);
        }

        /// <summary>
        /// With no stateGraphic nothing happens. A missing texture for the requested state hides
        /// the icon rather than leaving the old one showing.
        /// </summary>
        internal void SetToggleVisual(bool active)
        {
            if (stateGraphic == null)
                return;
            Texture texture = active ? activeTexture : inactiveTexture;
            if (texture == null)
            {
                if (toggleIcon != null) toggleIcon.enabled = false;
                if (!missingTextureReported)
                {
                    Debug.LogError("[PC HOTBAR] Missing HUD toggle texture for utility button " + buttonId + ".");
                    missingTextureReported = true;
                }
                return;
            }
            missingTextureReported = false;
            // Keep the frame graphic untouched and render the icon in a masked
            // child of it.
            EnsureToggleIcon();
            if (toggleIcon != null)
            {
                toggleIcon.enabled = true;
                toggleIcon.texture = texture;
                toggleIcon.uvRect = new Rect(0f, 0f, 1f, 1f);
            }
        }

        /// <summary>
        /// Null is stored as empty, and clearing the text hides the tooltip if this button is
        /// showing it. A non-empty change does not update a visible tooltip until the next pointer
        /// enter.
        /// </summary>
        internal void SetTooltip(string value)
        {
            tooltipText = value ?? string.Empty;
            if (tooltipOwner == this && string.IsNullOrEmpty(tooltipText))
                HideTooltip(this);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            ShowTooltip();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            HideTooltip(this);
        }

        /// <summary>
        /// showMaskGraphic false stops stateGraphic from drawing while it still clips its children.
        /// The icon child fills the graphic and is scaled to 1.35, so its edges reach past the
        /// graphic and the mask cuts them off. An existing child with the same name is reused.
        /// </summary>
        private void EnsureToggleIcon()
        {
            if (toggleIcon != null)
                return;
            Mask mask = stateGraphic.GetComponent<Mask>();
            if (mask == null)
                mask = stateGraphic.gameObject.AddComponent<Mask>();
            mask.showMaskGraphic = false;

            Transform existing = stateGraphic.transform.Find("HUD Clean Toggle Icon");
            GameObject iconObject = existing == null
                ? new GameObject("HUD Clean Toggle Icon", typeof(RectTransform), typeof(CanvasRenderer), typeof(RawImage))
                : existing.gameObject;
            if (existing == null)
                iconObject.transform.SetParent(stateGraphic.transform, false);

            RectTransform rect = iconObject.GetComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
            rect.localScale = new Vector3(1.35f, 1.35f, 1f);
            toggleIcon = iconObject.GetComponent<RawImage>();
            toggleIcon.raycastTarget = false;
        }

        private void OnDestroy()
        {
            HideTooltip(this);
            if (button != null && listenerRegistered)
                button.onClick.RemoveListener(HandleClick);
        }

        private void OnDisable()
        {
            HideTooltip(this);
        }

        /// <summary>
        /// Hides first, so the tooltip is gone before the owner reacts.
        /// </summary>
        private void HandleClick()
        {
            HideTooltip(this);
            if (owner != null)
                owner.NotifyUtilityButtonClicked(buttonId);
        }

        /// <summary>
        /// Returns without showing when the text is empty, when the button has no root canvas, or
        /// when the conversion to canvas space fails.
        /// </summary>
        private void ShowTooltip()
        {
            if (string.IsNullOrEmpty(tooltipText))
                return;
            Canvas ownerCanvas = GetComponentInParent<Canvas>();
            Canvas rootCanvas = ownerCanvas == null ? null : ownerCanvas.rootCanvas;
            RectTransform canvasRect = rootCanvas == null ? null : rootCanvas.transform as RectTransform;
            RectTransform buttonRect = transform as RectTransform;
            if (canvasRect == null || buttonRect == null)
                return;

            EnsureTooltip(canvasRect);
            tooltipOwner = this;
            tooltipLabel.text = tooltipText;
            // Width is the label's preferred width plus 24 (12 padding on each side), clamped to
            // 72–220. A label 30 wide gives 72, one 100 wide gives 124, and one 250 wide gives
            // 220.
            float width = Mathf.Clamp(tooltipLabel.preferredWidth + 24f, TooltipMinimumWidth, TooltipMaximumWidth);
            tooltipRoot.sizeDelta = new Vector2(width, TooltipHeight);

            buttonRect.GetWorldCorners(TooltipCorners);
            // Corners 1 and 2 are top-left and top-right, so this is the midpoint of the button's
            // top edge.
            Vector3 topCenter = (TooltipCorners[1] + TooltipCorners[2]) * 0.5f;
            // Overlay canvases convert with a null camera; other render modes use the canvas's
            // world camera.
            Camera camera = rootCanvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : rootCanvas.worldCamera;
            Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(camera, topCenter);
            Vector2 localPoint;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, screenPoint, camera, out localPoint))
                return;
            // The tooltip pivot is centered, so raising it by 8 + 16 = 24 puts its bottom edge 8
            // units above the button.
            localPoint.y += TooltipGap + (TooltipHeight * 0.5f);
            Rect bounds = canvasRect.rect;
            float halfWidth = width * 0.5f;
            float halfHeight = TooltipHeight * 0.5f;
            // Clamping the center by half the size keeps the whole tooltip inside the canvas rect.
            // On a canvas spanning -960 to 960, a 124-wide tooltip's x stays within -898 to 898.
            localPoint.x = Mathf.Clamp(localPoint.x, bounds.xMin + halfWidth, bounds.xMax - halfWidth);
            localPoint.y = Mathf.Clamp(localPoint.y, bounds.yMin + halfHeight, bounds.yMax - halfHeight);
            tooltipRoot.anchoredPosition = localPoint;
            tooltipRoot.SetAsLastSibling();
            tooltipRoot.gameObject.SetActive(true);
        }

        /// <summary>
        /// Built once and kept. Later calls only reparent it when a button sits under a different
        /// root canvas.
        /// </summary>
        private static void EnsureTooltip(RectTransform canvasRect)
        {
            if (tooltipRoot != null)
            {
                if (tooltipRoot.parent != canvasRect)
                    tooltipRoot.SetParent(canvasRect, false);
                return;
            }

            GameObject root = new GameObject(
                "PC Hotbar Tooltip",
                typeof(RectTransform),
                typeof(CanvasRenderer),
                typeof(Image),
                typeof(CanvasGroup),
                typeof(Canvas)
            );
            root.transform.SetParent(canvasRect, false);
            tooltipRoot = root.GetComponent<RectTransform>();
            tooltipRoot.anchorMin = new Vector2(0.5f, 0.5f);
            tooltipRoot.anchorMax = new Vector2(0.5f, 0.5f);
            tooltipRoot.pivot = new Vector2(0.5f, 0.5f);
            tooltipRoot.localScale = Vector3.one;
            Canvas tooltipCanvas = root.GetComponent<Canvas>();
            // Override sorting on its own Canvas lets the tooltip draw above siblings regardless
            // of where it sits in the hierarchy.
            tooltipCanvas.overrideSorting = true;
            tooltipCanvas.sortingOrder = TooltipSortingOrder;

            // A sliced Image stretches the background to the label width.
            Image background = root.GetComponent<Image>();
            Sprite backgroundSprite = Resources.Load<Sprite>(TooltipBackgroundResource);
            // Without the sprite, the background falls back to a plain dark tint instead of a
            // sliced frame.
            if (backgroundSprite == null)
                Debug.LogError("[PC HOTBAR] Tooltip background was not found at Resources/" + TooltipBackgroundResource + ".png.");
            background.sprite = backgroundSprite;
            background.type = backgroundSprite == null ? Image.Type.Simple : Image.Type.Sliced;
            background.color = backgroundSprite == null ? new Color(0.055f, 0.047f, 0.04f, 0.96f) : Color.white;
            background.raycastTarget = false;
            // The CanvasGroup stops the tooltip from taking pointer events.
            CanvasGroup group = root.GetComponent<CanvasGroup>();
            group.interactable = false;
            group.blocksRaycasts = false;

            GameObject labelObject = new GameObject("Label", typeof(RectTransform), typeof(CanvasRenderer), typeof(Text));
            labelObject.transform.SetParent(tooltipRoot, false);
            RectTransform labelRect = labelObject.GetComponent<RectTransform>();
            labelRect.anchorMin = Vector2.zero;
            labelRect.anchorMax = Vector2.one;
            labelRect.offsetMin = new Vector2(TooltipHorizontalPadding, 0f);
            labelRect.offsetMax = new Vector2(-TooltipHorizontalPadding, 0f);
            tooltipLabel = labelObject.GetComponent<Text>();
            tooltipLabel.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
            tooltipLabel.fontSize = 14;
            tooltipLabel.fontStyle = FontStyle.Bold;
            tooltipLabel.alignment = TextAnchor.MiddleCenter;
            tooltipLabel.color = new Color(0.96f, 0.83f, 0.55f, 1f);
            tooltipLabel.horizontalOverflow = HorizontalWrapMode.Overflow;
            tooltipLabel.verticalOverflow = VerticalWrapMode.Truncate;
            tooltipLabel.raycastTarget = false;
            Shadow shadow = labelObject.AddComponent<Shadow>();
            shadow.effectColor = new Color(0f, 0f, 0f, 0.9f);
            shadow.effectDistance = new Vector2(1f, -1f);
            // Created hidden; ShowTooltip activates it.
            root.SetActive(false);
        }

        /// <summary>
        /// Ignores requests from buttons that do not own the tooltip.
        /// </summary>
        private static void HideTooltip(MuHotbarUtilityButton requester)
        {
            if (tooltipOwner != requester)
                return;
            tooltipOwner = null;
            if (tooltipRoot != null)
                tooltipRoot.gameObject.SetActive(false);
        }
    }
}
