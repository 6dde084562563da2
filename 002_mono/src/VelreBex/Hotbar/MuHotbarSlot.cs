/*
 * Drives one hotbar slot button. It shows an icon, shortcut text, a stack count, a cooldown fill
 * and an arc ring, and passes the slot's availability on to a native skill control. The owning
 * MuHotbarView must call Initialize first, which builds the icon binding and child objects, fixes
 * the draw order and hooks the click. After that, the SetContent overloads push content,
 * SetInteractable and SetCooldown adjust state, and clicks go back to the owner by slot index.
 * PlayPressedFeedback tints the button for a short window that LateUpdate ends, and ReadState
 * reads the shown values back from the widgets.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelreBex.Hotbar
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Button))]
    public sealed class MuHotbarSlot : MonoBehaviour
    {
        /// <summary>
        /// How long, in unscaled seconds, the tint from PlayPressedFeedback stays before LateUpdate
        /// fades it back.
        /// </summary>
        private const float KeyboardPressDuration = 0.1f;
        [SerializeField] private Button button;
        [SerializeField] private Image icon;
        [SerializeField] private mono.ui.elements.Icon iconLoader;
        [SerializeField] private mono.ui.joystick.SkillControl nativeSkillControl;
        [SerializeField] private Text shortcutLabel;
        [SerializeField] private Text quantityLabel;
        [SerializeField] private Image selectionGlow;
        [SerializeField] private Image cooldownFill;
        [SerializeField] private Sprite approvedSkillArcSprite;
        /// <summary>
        /// Set by Initialize; while it is null, clicks are dropped and an empty slot is not
        /// clickable.
        /// </summary>
        private MuHotbarView owner;
        private int index;
        /// <summary>
        /// Stops HandleClick from being added twice when Initialize runs more than once, and tells
        /// OnDestroy whether there is a listener to remove.
        /// </summary>
        private bool listenerRegistered;
        /// <summary>
        /// Created lazily by EnsureIconBinding, so every path that touches it calls that first;
        /// disposed in OnDestroy.
        /// </summary>
        private MuHotbarIconBinding iconBinding;
        /// <summary>
        /// Arc child found or created by EnsureCircularPresentation; it stays null if icon is
        /// unassigned, and then the arc steps are skipped.
        /// </summary>
        private Image approvedSkillArc;
        /// <summary>
        /// Unscaled time at which the pressed tint should end. Negative infinity means no pending
        /// press, so Mathf.Max in PlayPressedFeedback always takes the new deadline.
        /// </summary>
        private float keyboardPressUntil = float.NegativeInfinity;
        private bool keyboardPressVisualActive;

        /// <summary>
        /// Order matters: the arc must exist before ConfigureShortcutPresentation reorders
        /// siblings, and the button must be resolved before the selection visuals and click
        /// listener are set.
        /// </summary>
        internal void Initialize(MuHotbarView hotbar, int slotIndex)
        {
            owner = hotbar;
            index = slotIndex;
            EnsureIconBinding();
            EnsureCircularPresentation();
            ConfigureShortcutPresentation();
            if (button == null)
                button = GetComponent<Button>();
            DisablePersistentSelectionVisuals();
            if (button != null && !listenerRegistered)
            {
                button.onClick.AddListener(HandleClick);
                listenerRegistered = true;
            }
        }

        /// <summary>
        /// The click listener is removed only if Initialize added it.
        /// </summary>
        private void OnDestroy()
        {
            iconBinding?.Dispose();
            if (button != null && listenerRegistered)
                button.onClick.RemoveListener(HandleClick);
        }

        /// <summary>
        /// Runs every frame and reapplies the icon and arc rects, so layout changes made elsewhere
        /// are overwritten. It also ends the pressed tint once its deadline passes; unscaled time
        /// keeps the 0.1 s window working when Time.timeScale is 0.
        /// </summary>
        private void LateUpdate()
        {
            EnsureIconBinding();
            iconBinding.UpdateLoadedSprite();
            ApplyCircularGeometry();
            if (keyboardPressVisualActive && Time.unscaledTime >= keyboardPressUntil)
                EndKeyboardPressedFeedback();
        }

        /// <summary>
        /// Clears the deadline and ends the tint, so a re-enabled slot does not keep a leftover
        /// pressed color.
        /// </summary>
        private void OnDisable()
        {
            keyboardPressUntil = float.NegativeInfinity;
            EndKeyboardPressedFeedback();
        }

        /// <summary>
        /// The slot counts as having content only when sprite is not null; interactable is ignored
        /// otherwise. gameplaySlot defaults to 63, the same value SetNativeBinding uses for
        /// anything outside 0–8.
        /// </summary>
        public void SetContent(
            Sprite sprite,
            string shortcut,
            int quantity,
            bool interactable,
            int gameplaySlot = 63,
            int slotSet = 0,
            int locateMode = 0,
            float maxRange = 0f)
        {
            ApplySpriteIcon(sprite);
            bool hasContent = sprite != null;
            ApplyCommonContent(shortcut, quantity, hasContent, interactable && hasContent, gameplaySlot, slotSet, locateMode, maxRange);
        }

        public void SetContent(
            string iconId,
            string shortcut,
            int quantity,
            bool interactable,
            int gameplaySlot,
            int slotSet,
            int locateMode,
            float maxRange)
        {
            // Content is judged from the id alone, not from whether a sprite for it is showing
            // yet.
            bool hasContent = !string.IsNullOrEmpty(iconId);
            ApplyDynamicIcon(iconId);
            ApplyCommonContent(shortcut, quantity, hasContent, interactable && hasContent, gameplaySlot, slotSet, locateMode, maxRange);
        }

        private void ApplySpriteIcon(Sprite sprite)
        {
            EnsureIconBinding();
            iconBinding.SetSprite(sprite, false);
        }

        private void ApplyDynamicIcon(string iconId)
        {
            EnsureIconBinding();
            iconBinding.SetDynamic(iconId, false);
        }

        private void EnsureIconBinding()
        {
            if (iconBinding == null)
                iconBinding = new MuHotbarIconBinding(icon, iconLoader);
        }

        /// <summary>
        /// Adds the circular mesh to the icon once, removes a leftover child named
        /// "__pc_circular_border", and finds or creates the arc child by name, so repeated calls
        /// reuse one arc. The arc starts disabled; ApplyCommonContent enables it only for a slot
        /// with content and an assigned arc sprite.
        /// </summary>
        private void EnsureCircularPresentation()
        {
            if (icon == null)
                return;
            if (icon.GetComponent<MuHotbarCircularIconMesh>() == null)
                icon.gameObject.AddComponent<MuHotbarCircularIconMesh>();

            var stale = transform.Find("__pc_circular_border");
            if (stale != null)
                Destroy(stale.gameObject);
            Transform arcTransform = transform.Find("__pc_approved_skill_arc");
            if (arcTransform == null)
            {
                GameObject arcObject = new GameObject(
                    "__pc_approved_skill_arc",
                    typeof(RectTransform),
                    typeof(CanvasRenderer),
                    typeof(Image),
                    typeof(MuHotbarApprovedArcMesh));
                arcObject.layer = gameObject.layer;
                arcTransform = arcObject.transform;
                arcTransform.SetParent(transform, false);
            }

            approvedSkillArc = arcTransform.GetComponent<Image>();
            approvedSkillArc.sprite = approvedSkillArcSprite;
            approvedSkillArc.type = Image.Type.Simple;
            approvedSkillArc.preserveAspect = false;
            approvedSkillArc.raycastTarget = false;
            approvedSkillArc.color = Color.white;
            approvedSkillArc.enabled = false;
            ApplyCircularGeometry();
        }

        /// <summary>
        /// With anchors at 0 and 1, sizeDelta (7, 7) makes the icon 7 units wider and taller than
        /// the slot, shifted down 1.5. The arc is a fixed 42 × 42 square centered on the slot,
        /// shifted down 1.
        /// </summary>
        private void ApplyCircularGeometry()
        {
            if (icon == null)
                return;
            RectTransform circularRect = icon.rectTransform;
            circularRect.anchorMin = Vector2.zero;
            circularRect.anchorMax = Vector2.one;
            circularRect.anchoredPosition = new Vector2(0f, -1.5f);
            circularRect.sizeDelta = new Vector2(7f, 7f);
            circularRect.pivot = new Vector2(0.5f, 0.5f);

            if (approvedSkillArc == null)
                return;
            RectTransform arcRect = approvedSkillArc.rectTransform;
            arcRect.anchorMin = new Vector2(0.5f, 0.5f);
            arcRect.anchorMax = new Vector2(0.5f, 0.5f);
            arcRect.anchoredPosition = new Vector2(0f, -1f);
            arcRect.sizeDelta = new Vector2(42f, 42f);
            arcRect.pivot = new Vector2(0.5f, 0.5f);
        }

        /// <summary>
        /// Pins the label to the slot's bottom-left corner as a 20 × 13 box whose lower-left sits
        /// at (7, 26) from that corner, with bold 11-point text and a dark 1-pixel outline. An
        /// Outline is added only if absent, so repeat calls don't stack effects.
        /// </summary>
        private void ConfigureShortcutPresentation()
        {
            if (shortcutLabel == null)
                return;
            RectTransform labelRect = shortcutLabel.rectTransform;
            labelRect.anchorMin = Vector2.zero;
            labelRect.anchorMax = Vector2.zero;
            labelRect.anchoredPosition = new Vector2(7f, 26f);
            labelRect.sizeDelta = new Vector2(20f, 13f);
            labelRect.pivot = Vector2.zero;
            shortcutLabel.fontSize = 11;
            shortcutLabel.fontStyle = FontStyle.Bold;
            shortcutLabel.alignment = TextAnchor.MiddleCenter;
            shortcutLabel.resizeTextForBestFit = false;
            shortcutLabel.horizontalOverflow = HorizontalWrapMode.Overflow;
            shortcutLabel.verticalOverflow = VerticalWrapMode.Overflow;
            shortcutLabel.raycastTarget = false;
            shortcutLabel.enabled = true;
            shortcutLabel.gameObject.SetActive(true);
            Outline labelShadow = shortcutLabel.GetComponent<Outline>();
            if (labelShadow == null)
                labelShadow = shortcutLabel.gameObject.AddComponent<Outline>();
            labelShadow.effectColor = new Color(0f, 0f, 0f, 0.9f);
            labelShadow.effectDistance = new Vector2(1f, -1f);
            labelShadow.useGraphicAlpha = true;

            // Each SetAsLastSibling moves a child to the end. After this line, the backing move
            // and the label move, the final order is arc, backing, label, with the label drawn on
            // top.
            if (approvedSkillArc != null)
                approvedSkillArc.transform.SetAsLastSibling();

            // Sibling order is the draw order: move the shortcut backing above
            // the icon, then the label above the backing.
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                // Only the first child whose name starts with either prefix is activated and
                // moved.
                if (child.name.StartsWith("Shortcut Backing") || child.name.StartsWith("Shortcut Art"))
                {
                    child.gameObject.SetActive(true);
                    child.SetAsLastSibling();
                    break;
                }
            }
            shortcutLabel.transform.SetAsLastSibling();
        }

        /// <summary>
        /// An empty slot stays clickable only when the owner has a skill assignment handler; a slot
        /// with content is clickable when interactable is true. Either way, the native control gets
        /// the content-and-interactable value.
        /// </summary>
        public void SetInteractable(bool interactable)
        {
            EnsureIconBinding();
            bool hasContent = iconBinding.HasContent;
            bool available = interactable && hasContent;
            if (button != null)
                button.interactable = hasContent ? available : owner != null && owner.HasSkillAssignmentHandler;
            SetNativeAvailable(available);
        }
        /// <summary>
        /// The selected argument is not read; both values just reapply the suppression of selection
        /// visuals.
        /// </summary>
        public void SetSelected(bool selected) =>
            DisablePersistentSelectionVisuals();

        /// <summary>
        /// Turning off navigation keeps the button from holding a selected state, and the glow is
        /// hidden outright. ColorTint is forced because the pressed feedback reads the button's
        /// ColorBlock.
        /// </summary>
        private void DisablePersistentSelectionVisuals()
        {
            if (button != null)
            {
                button.transition = Selectable.Transition.ColorTint;
                Navigation navigation = button.navigation;
                navigation.mode = Navigation.Mode.None;
                button.navigation = navigation;
            }
            if (selectionGlow != null)
            {
                selectionGlow.enabled = false;
                selectionGlow.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Snaps the target graphic to the pressed color at once. Repeated presses push the
        /// deadline out to 0.1 s after the latest one; for example, presses at 5.00 and 5.06 end
        /// the tint at 5.16.
        /// </summary>
        internal void PlayPressedFeedback()
        {
            if (!CanShowPressedFeedback())
                return;
            keyboardPressUntil = Mathf.Max(keyboardPressUntil, Time.unscaledTime + KeyboardPressDuration);
            ColorBlock colors = button.colors;
            button.targetGraphic.CrossFadeColor(colors.pressedColor * colors.colorMultiplier, 0f, true, true);
            keyboardPressVisualActive = true;
        }

        private bool CanShowPressedFeedback()
        {
            EnsureIconBinding();
            return button != null
                && button.targetGraphic != null
                && button.interactable
                && iconBinding.HasContent;
        }

        /// <summary>
        /// Fades back over the button's own fade duration, to the disabled color if the button
        /// became non-interactable during the press and to the normal color otherwise.
        /// </summary>
        private void EndKeyboardPressedFeedback()
        {
            if (!keyboardPressVisualActive)
                return;
            keyboardPressVisualActive = false;
            if (button == null || button.targetGraphic == null)
                return;
            ColorBlock colors = button.colors;
            Color normalColor = button.interactable ? colors.normalColor : colors.disabledColor;
            button.targetGraphic.CrossFadeColor(normalColor * colors.colorMultiplier, colors.fadeDuration, true, true);
        }

        /// <summary>
        /// The value is clamped to 0–1 and the fill is hidden at or below 0.001, so 1.4 shows a
        /// full fill and 0.0005 hides it.
        /// </summary>
        public void SetCooldown(float remainingNormalized)
        {
            if (cooldownFill == null)
                return;
            cooldownFill.fillAmount = Mathf.Clamp01(remainingNormalized);
            cooldownFill.enabled = cooldownFill.fillAmount > 0.001f;
        }

        internal void ReadState(out Sprite sprite, out string shortcut, out int quantity, out bool interactable, out float cooldown)
        {
            // A disabled icon still keeps its last sprite, so only report the
            // sprite while the icon is actually shown.
            sprite = icon != null && icon.enabled ? icon.sprite : null;
            shortcut = shortcutLabel == null ? string.Empty : shortcutLabel.text;
            // An empty quantity label, which ApplyCommonContent writes for counts of 1 or less,
            // fails to parse and leaves quantity at 0.
            quantity = 0;
            if (quantityLabel != null)
                int.TryParse(quantityLabel.text, out quantity);
            interactable = button != null && button.interactable;
            cooldown = cooldownFill == null ? 0f : cooldownFill.fillAmount;
        }

        /// <summary>
        /// The count is shown only above 1, so 0 and 1 both leave the label empty. A slot that is
        /// not available has its cooldown fill cleared.
        /// </summary>
        private void ApplyCommonContent(
            string shortcut,
            int quantity,
            bool hasContent,
            bool available,
            int gameplaySlot,
            int slotSet,
            int locateMode,
            float maxRange)
        {
            if (shortcutLabel != null) shortcutLabel.text = shortcut ?? string.Empty;
            if (approvedSkillArc != null)
                approvedSkillArc.enabled = hasContent && approvedSkillArcSprite != null;
            if (quantityLabel != null) quantityLabel.text = quantity > 1 ? quantity.ToString() : string.Empty;
            if (button != null)
                button.interactable = hasContent ? available : owner != null && owner.HasSkillAssignmentHandler;
            SetNativeBinding(gameplaySlot, slotSet, locateMode, maxRange, available);
            if (!available)
                SetCooldown(0f);
        }

        private void SetNativeBinding(int gameplaySlot, int slotSet, int locateMode, float maxRange, bool available)
        {
            if (nativeSkillControl == null)
                return;
            // Slot numbers 0 through 8 pass through; anything else, such as -1 or 12, becomes 63.
            int slot = gameplaySlot >= 0 && gameplaySlot <= 8
                ? gameplaySlot
                : 63;
            ((pure.ui.IValueField<pure.lua.LuaStruct<int, int>>)nativeSkillControl).SetValue(new pure.lua.LuaStruct<int, int> { value0 = slot, value1 = slotSet });
            ((pure.ui.IValueField<int>)nativeSkillControl).SetValue(locateMode);
            // maxRange is floored at 0 before it reaches the joystick, so -3 becomes 0.
            if (nativeSkillControl.joystick != null)
                ((pure.ui.IValueField<float>)nativeSkillControl.joystick).SetValue(Mathf.Max(0f, maxRange));
            ((pure.ui.IValueField<bool>)nativeSkillControl).SetValue(available);
        }

        private void SetNativeAvailable(bool available)
        {
            if (nativeSkillControl != null)
                ((pure.ui.IValueField<bool>)nativeSkillControl).SetValue(available);
        }

        private void HandleClick()
        {
            if (owner != null)
                owner.NotifySlotClicked(index);
        }
    }
}
