/*
 * Drives a HUD hotbar: resource bars and labels that ease toward their targets, nine skill slot
 * records shown through one "current" slot plus four paged visual slots, four consumable slots,
 * and utility buttons that open panels. Outside code, largely Lua through XLua, pushes values in
 * through the public setters and installs callbacks. The view keeps SlotState records as the
 * source of truth and repaints the visual slot components from them whenever a record, the page or
 * the selection changes. Each frame Update animates the fills, polls keyboard shortcuts and, for a
 * few frames after a status click or a scale change, repositions the mode popup relative to the
 * status button. Slot availability is also forwarded to the followed player's operation slots, and
 * slot setters do nothing until Awake has built the state table.
 */
using System;
using System.Globalization;
using game.ai.entity;
using game.manager;
using game.mediator;
using pure.ui;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XLua;

namespace VelreBex.Hotbar
{
    /// <summary>
    /// XLua generates Lua bindings for this class, so Lua scripts can call the setters; callbacks
    /// arrive as Action&lt;double&gt; because Lua numbers are doubles, which is why slot and button
    /// indices are passed to them as doubles.
    /// </summary>
    [LuaCallCSharp]
    [DisallowMultipleComponent]
    public sealed class MuHotbarView : MonoBehaviour
    {
        /// <summary>
        /// Eight logical hotkey slots, numbered 1..8, are split into two pages of four; logical
        /// index 0 is reserved for the mirrored "current" slot.
        /// </summary>
        public const int HotkeySlotCount = 8;
        public const int HotkeySlotsPerPage = 4;
        public const int HotkeyPageCount = 2;
        public const int ConsumableSlotCount = 4;
        /// <summary>
        /// Gameplay slot value stored in empty records; it lies outside both the 0..8 and 9..11
        /// ranges that get forwarded to the player, so an unbound record never toggles an operation
        /// slot.
        /// </summary>
        public const int UnboundGameplaySlot = 63;
        public const int UtilityButtonCount = 8;
        public const int MountUtilityButtonId = 8;
        /// <summary>
        /// Scale limits, in percent, for SetScalePercent, which snaps to multiples of
        /// ScalePercentStep.
        /// </summary>
        public const int MinimumScalePercent = 60;
        public const int MaximumScalePercent = 100;
        public const int ScalePercentStep = 10;
        public const string UtilityActionContract = "PC_HOTBAR_UTILITY_ACTIONS_V2";

        /// <summary>
        /// Number of Update frames during which the popup is realigned after the status button is
        /// clicked, which gives the popup time to open and lay itself out.
        /// </summary>
        private const int PlayerStatusPopupAlignmentFrames = 12;
        /// <summary>
        /// Minimum realignment frames requested after a scale change, so the popup follows the new
        /// button position.
        /// </summary>
        private const int ScaleChangeAlignmentFrames = 2;
        private const float PlayerStatusPopupGap = 2f;
        private const float PlayerStatusIconMaxSize = 22f;
        /// <summary>
        /// Number-row keys 1..8; index i in this array and in SkillNumpadKeys both map to logical
        /// slot i + 1.
        /// </summary>
        private static readonly KeyCode[] SkillNumberKeys =
        {
            KeyCode.Alpha1,
            KeyCode.Alpha2,
            KeyCode.Alpha3,
            KeyCode.Alpha4,
            KeyCode.Alpha5,
            KeyCode.Alpha6,
            KeyCode.Alpha7,
            KeyCode.Alpha8
        };
        private static readonly KeyCode[] SkillNumpadKeys =
        {
            KeyCode.Keypad1,
            KeyCode.Keypad2,
            KeyCode.Keypad3,
            KeyCode.Keypad4,
            KeyCode.Keypad5,
            KeyCode.Keypad6,
            KeyCode.Keypad7,
            KeyCode.Keypad8
        };
        /// <summary>
        /// Panel names indexed by utility button id, used only when no Lua click handler is
        /// installed; id 4 is the panel that FindOpenPlayerStatusPopup searches under, and id 8
        /// (mount) has an empty name, so it opens nothing.
        /// </summary>
        private static readonly string[] UtilityPanels =
        {
            "TransactionPanel_Main",
            "RolePropertyPanel_Main",
            "BagPanel_Main",
            "GetStrongerPanel_Main",
            "ChooseModePanel_Main",
            "MissionListPanel_Common",
            "TeamPanel_Main",
            "SettingPanel_Main",
            string.Empty
        };

        [Header("Resource fills")]
        [SerializeField] private Image healthFill;
        [SerializeField] private Image manaFill;
        [SerializeField] private Image shieldFill;
        [SerializeField] private Image abilityFill;
        [SerializeField] private Image experienceFill;

        [Header("Resource labels")]
        [SerializeField] private Text healthLabel;
        [SerializeField] private Text manaLabel;
        [SerializeField] private Text shieldLabel;
        [SerializeField] private Text abilityLabel;
        [SerializeField] private Text experienceLabel;
        [SerializeField] private Text levelLabel;
        [SerializeField] private Text experiencePercentLabel;
        [SerializeField] private Text experienceSegmentLabel;
        [SerializeField] private Text currencyLabel;
        [SerializeField] private Text playerStatusLabel;
        [SerializeField] private RawImage playerStatusIcon;
        /// <summary>
        /// Status icons indexed by the mode passed to SetPlayerStatus; a mode with no entry, or a
        /// null entry, hides the icon.
        /// </summary>
        [SerializeField] private Texture[] playerStatusIcons = new Texture[5];

        [Header("Mount")]
        [SerializeField] private Texture mountOffTexture;
        [SerializeField] private Texture mountOnTexture;

        /// <summary>
        /// Visual slot components: element 0 is the current slot, and elements 1..4 show the four
        /// logical slots of the active page.
        /// </summary>
        [SerializeField] private MuHotbarSlot[] slots = new MuHotbarSlot[0];
        [SerializeField] private MuHotbarConsumableSlot[] consumableSlots = new MuHotbarConsumableSlot[0];
        [SerializeField] private MuHotbarUtilityButton[] utilityButtons = new MuHotbarUtilityButton[0];

        [Header("Interactive modules")]
        [SerializeField] private Button playerStatusButton;
        [SerializeField] private MuHotbarPageButton pageButton;

        [Header("Motion")]
        [SerializeField] private float fillAnimationSpeed = 2.8f;
        [SerializeField] private bool useUnscaledTime = true;

        [Header("Events")]
        [SerializeField] private IndexEvent onSlotClicked = new IndexEvent();
        [SerializeField] private IndexEvent onSlotPageChanged = new IndexEvent();
        [SerializeField] private IndexEvent onUtilityButtonClicked = new IndexEvent();

        /// <summary>
        /// Nine records: index 0 mirrors the selected source slot, and indices 1..8 are the hotkey
        /// slots.
        /// </summary>
        private SlotState[] slotStates;
        private int currentSlotPage;
        /// <summary>
        /// -1 means nothing selected; otherwise a logical index from 1 to 8.
        /// </summary>
        private int selectedSlotIndex = -1;
        private const int CurrentSlotIndex = 0;
        /// <summary>
        /// Logical index copied into the current slot; 0 means none, and in that case
        /// RefreshCurrentFromSource leaves the current record unchanged.
        /// </summary>
        private int currentSourceIndex;
        private Action<double> skillSlotClickHandler;
        private Action<double> utilityButtonClickHandler;
        private Action<double> consumableClickHandler;
        private Action<double> consumableClearHandler;
        private Func<double, double, double> consumableDropValidator;
        private Action<string, DragData, DropStatus> consumableDropHandler;
        private int scalePercent = MaximumScalePercent;
        /// <summary>
        /// Displayed values are what the bars show right now; Update moves each one toward the
        /// matching target value by at most maxDelta per frame.
        /// </summary>
        private float displayedHealth;
        private float displayedMana;
        private float displayedShield;
        private float displayedAbility;
        private float displayedExperience;
        private float targetHealth;
        private float targetMana;
        private float targetShield;
        private float targetAbility;
        private float targetExperience;
        /// <summary>
        /// Countdown of frames left in which AlignPlayerStatusPopup runs; it is raised by button 4
        /// clicks and by scale changes.
        /// </summary>
        private int playerStatusPopupAlignmentFrames;
        /// <summary>
        /// Reused buffer for GetWorldCorners, so the per-frame alignment does not allocate a new
        /// array.
        /// </summary>
        private readonly Vector3[] playerStatusWorldCorners = new Vector3[4];
        /// <summary>
        /// Base anchored position of the status icon; the per-mode offset below is added to it so
        /// icons of different shapes sit at the same visual centre.
        /// </summary>
        private static readonly Vector2 PlayerStatusIconCenter = new Vector2(40f, 17.5f);
        private static readonly Vector2[] PlayerStatusIconOpticalOffsets =
        {
            new Vector2(1.37f, -0.16f),
            new Vector2(0f, 0.14f),
            new Vector2(-0.33f, 0.66f),
            new Vector2(-0.15f, 0.63f),
            new Vector2(0f, -0.3f)
        };

        /// <summary>
        /// Most recently awakened instance; OnDestroy clears it only if the destroyed view is still
        /// the active one.
        /// </summary>
        public static MuHotbarView Active { get; private set; }
        public IndexEvent OnSlotClicked => onSlotClicked;
        public IndexEvent OnUtilityButtonClicked => onUtilityButtonClicked;
        public IndexEvent OnSlotPageChanged => onSlotPageChanged;
        /// <summary>
        /// Matches the length of slotStates: one current slot plus eight hotkey slots.
        /// </summary>
        public int SlotCount => 9;
        public int CurrentSlotPage => currentSlotPage;
        public int SelectedSlotIndex => selectedSlotIndex;
        public int ScalePercent => scalePercent;
        internal bool HasSkillAssignmentHandler => skillSlotClickHandler != null;
        internal bool HasConsumableClickHandler => consumableClickHandler != null;
        internal bool HasConsumableDropHandlers => consumableDropValidator != null && consumableDropHandler != null;

        [Serializable]
        public sealed class IndexEvent : UnityEvent<int>
        {
        }

        /// <summary>
        /// Publishes the instance, then sets the default scale, fixes the experience bar layering
        /// and gives every child component a back reference with its index; ResetRuntimeState comes
        /// last because it paints through those components.
        /// </summary>
        private void Awake()
        {
            Active = this;
            PcHudIconLayout.Attach(this);
            SetScalePercent(MaximumScalePercent);
            EnsureExperienceRenderOrder();
            if (slots != null)
            {
                for (int i = 0; i < slots.Length; i++)
                {
                    if (slots[i] != null) slots[i].Initialize(this, i);
                }
            }
            if (consumableSlots != null)
            {
                for (int i = 0; i < consumableSlots.Length; i++)
                {
                    consumableSlots[i]?.Initialize(this, i);
                }
            }
            pageButton?.Initialize(this);
            if (utilityButtons != null)
            {
                foreach (MuHotbarUtilityButton button in utilityButtons)
                {
                    button?.Initialize(this);
                }
            }
            playerStatusButton?.onClick.AddListener(OnPlayerStatusClicked);
            ResetRuntimeState();
        }

        /// <summary>
        /// Clamps to 60..100, divides by 10, rounds and multiplies by the step; for example 74
        /// becomes 7.4, rounds to 7 and gives 70, and 30 clamps to 60. The whole transform is
        /// scaled uniformly, and at least two popup realignment frames are requested.
        /// </summary>
        public void SetScalePercent(int percent)
        {
            int stepped = Mathf.RoundToInt(Mathf.Clamp(
                percent, MinimumScalePercent, MaximumScalePercent) / 10f) * ScalePercentStep;
            scalePercent = Mathf.Clamp(stepped, MinimumScalePercent, MaximumScalePercent);
            float scale = scalePercent / 100f;
            transform.localScale = new Vector3(scale, scale, scale);
            playerStatusPopupAlignmentFrames = Mathf.Max(
                playerStatusPopupAlignmentFrames,
                ScaleChangeAlignmentFrames);
        }

        /// <summary>
        /// Drops the listener and all delegates, which may be Lua functions, so nothing is called
        /// on this view after it is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            playerStatusButton?.onClick.RemoveListener(OnPlayerStatusClicked);
            skillSlotClickHandler = null;
            utilityButtonClickHandler = null;
            consumableClickHandler = null;
            consumableClearHandler = null;
            consumableDropValidator = null;
            consumableDropHandler = null;
            if (Active == this) Active = null;
        }

        /// <summary>
        /// With the default speed of 2.8 and a 0.016 s frame, each bar moves at most 0.0448 per
        /// frame, so an empty-to-full change takes about 0.36 s; unscaled time keeps the bars
        /// moving while the game is paused.
        /// </summary>
        private void Update()
        {
            float delta = useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            float maxDelta = fillAnimationSpeed <= 0f ? 1f : fillAnimationSpeed * delta;
            displayedHealth = MoveFill(healthFill, displayedHealth, targetHealth, maxDelta);
            displayedMana = MoveFill(manaFill, displayedMana, targetMana, maxDelta);
            displayedShield = MoveFill(shieldFill, displayedShield, targetShield, maxDelta);
            displayedAbility = MoveFill(abilityFill, displayedAbility, targetAbility, maxDelta);
            // Experience is eased inline instead of through MoveFill because WriteExperience also
            // updates the segment label.
            displayedExperience = Mathf.MoveTowards(displayedExperience, targetExperience, maxDelta);
            WriteExperience(experienceFill, experienceSegmentLabel, displayedExperience);
            HandleSkillHotkeyFeedback();
            HandleConsumableHotkeys();
            HandleUtilityHotkeys();
            if (playerStatusPopupAlignmentFrames > 0)
            {
                playerStatusPopupAlignmentFrames--;
                AlignPlayerStatusPopup();
            }
        }

        /// <summary>
        /// Places the mode popup at the midpoint of the button's world corners 1 and 2, which
        /// GetWorldCorners returns as top-left and top-right, offset by PlayerStatusPopupGap along
        /// the popup parent's Y axis; it does nothing when the button or an open popup is missing.
        /// </summary>
        private void AlignPlayerStatusPopup()
        {
            RectTransform button = playerStatusButton == null ? null : playerStatusButton.transform as RectTransform;
            RectTransform popup = FindOpenPlayerStatusPopup();
            RectTransform popupParent = popup == null ? null : popup.parent as RectTransform;
            if (button == null || popupParent == null) return;

            button.GetWorldCorners(playerStatusWorldCorners);
            // The world point is converted to screen space with the button's canvas camera, then
            // into the popup parent's local space with that parent's canvas camera, so the two may
            // live on different canvases.
            Vector3 bottomCenter = (playerStatusWorldCorners[1] + playerStatusWorldCorners[2]) * 0.5f;
            Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(GetCanvasCamera(button), bottomCenter);
            Vector2 localPoint;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(
                popupParent,
                screenPoint,
                GetCanvasCamera(popupParent),
                out localPoint)) return;

            // Local position of the point that anchorMin refers to inside the parent rect;
            // anchoredPosition is measured from that point, so it is subtracted to turn the
            // parent-local point into an anchored offset.
            Vector2 anchorBase = new Vector2(
                Mathf.Lerp(popupParent.rect.xMin, popupParent.rect.xMax, popup.anchorMin.x),
                Mathf.Lerp(popupParent.rect.yMin, popupParent.rect.yMax, popup.anchorMin.y));
            popup.anchoredPosition = localPoint - anchorBase + Vector2.up * PlayerStatusPopupGap;
        }

        /// <summary>
        /// FindObjectsOfTypeAll also returns prefab and asset objects, so candidates must belong to
        /// a valid scene and be active in the hierarchy. The first active "battlelist" found with a
        /// "ChooseModePanel_Main" ancestor at any depth is returned. The search scans every
        /// RectTransform, but it only runs during alignment frames.
        /// </summary>
        private static RectTransform FindOpenPlayerStatusPopup()
        {
            RectTransform[] rectTransforms = Resources.FindObjectsOfTypeAll<RectTransform>();
            for (int i = 0; i < rectTransforms.Length; i++)
            {
                RectTransform candidate = rectTransforms[i];
                if (candidate == null || candidate.name != "battlelist" ||
                    !candidate.gameObject.scene.IsValid() || !candidate.gameObject.activeInHierarchy) continue;

                for (Transform ancestor = candidate.parent; ancestor != null; ancestor = ancestor.parent)
                {
                    if (ancestor.name == "ChooseModePanel_Main") return candidate;
                }
            }
            return null;
        }

        /// <summary>
        /// A Screen Space Overlay canvas needs a null camera for RectTransformUtility conversions;
        /// other render modes use the canvas world camera.
        /// </summary>
        private static Camera GetCanvasCamera(RectTransform rect)
        {
            Canvas canvas = rect == null ? null : rect.GetComponentInParent<Canvas>();
            return canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
        }

        /// <summary>
        /// Moves the experience fill to sit directly before the sibling named "Frame / Experience",
        /// so the frame is drawn over the fill. For example, with the fill at 1 and the frame at 4,
        /// the fill moves to 3 and the frame stays at 4; with the fill at 5 and the frame at 2, the
        /// fill goes to 2 and the frame to 3.
        /// </summary>
        private void EnsureExperienceRenderOrder()
        {
            if (experienceFill == null || experienceFill.transform.parent == null) return;
            Transform glass = FindDirectChild(
                experienceFill.transform.parent,
                "Frame / Experience");
            if (glass == null) return;

            int fillIndex = experienceFill.transform.GetSiblingIndex();
            int glassIndex = glass.GetSiblingIndex();
            int fillTargetIndex = fillIndex < glassIndex ? glassIndex - 1 : glassIndex;
            experienceFill.transform.SetSiblingIndex(fillTargetIndex);
            glass.SetSiblingIndex(experienceFill.transform.GetSiblingIndex() + 1);
        }

        private static Transform FindDirectChild(Transform parent, string childName)
        {
            if (parent == null) return null;
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.name == childName) return child;
            }
            return null;
        }

        /// <summary>
        /// Shortcuts are ignored while the window is unfocused, while a text field has focus, or
        /// while Alt or Ctrl is held. This only runs when a Lua handler is installed, so the
        /// panel-opening fallback is never triggered from the keyboard.
        /// </summary>
        private void HandleUtilityHotkeys()
        {
            if (utilityButtonClickHandler == null || !Application.isFocused ||
                IsTextEntryFocused() ||
                Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt) ||
                Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                return;
            }
            if (Input.GetKeyDown(KeyCode.C))
            {
                NotifyUtilityButtonClicked(1);
                return;
            }
            if (Input.GetKeyDown(KeyCode.I) || Input.GetKeyDown(KeyCode.V))
            {
                NotifyUtilityButtonClicked(2);
            }
        }

        private void HandleConsumableHotkeys()
        {
            if (consumableClickHandler == null || !Application.isFocused ||
                IsTextEntryFocused() ||
                Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt) ||
                Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                return;
            }
            // Q, W, E and R map to consumable slots 0..3; if several go down in the same frame,
            // the first in that order wins.
            int keyIndex = Input.GetKeyDown(KeyCode.Q) ? 0 :
                Input.GetKeyDown(KeyCode.W) ? 1 :
                Input.GetKeyDown(KeyCode.E) ? 2 :
                Input.GetKeyDown(KeyCode.R) ? 3 : -1;
            if (keyIndex >= 0) NotifyConsumableClicked(keyIndex);
        }

        /// <summary>
        /// Plays only the pressed animation for number-row or numpad keys 1..8; skill activation
        /// itself is not dispatched from here. A slot whose key belongs to the hidden page gets -1
        /// from LogicalToVisualIndex and is skipped.
        /// </summary>
        private void HandleSkillHotkeyFeedback()
        {
            if (!Application.isFocused || IsTextEntryFocused() ||
                Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt) ||
                Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) return;

            int logicalIndex = -1;
            for (int keyIndex = 0; keyIndex < SkillNumberKeys.Length; keyIndex++)
            {
                if (!Input.GetKeyDown(SkillNumberKeys[keyIndex]) &&
                    !Input.GetKeyDown(SkillNumpadKeys[keyIndex])) continue;
                logicalIndex = keyIndex + 1;
                break;
            }

            int visualIndex = LogicalToVisualIndex(logicalIndex);
            if (slots != null && visualIndex >= 0 && visualIndex < slots.Length)
            {
                slots[visualIndex]?.PlayPressedFeedback();
            }
        }

        /// <summary>
        /// True when the selected UI object is inside an InputField, so typing into chat or other
        /// fields does not trigger shortcuts.
        /// </summary>
        private static bool IsTextEntryFocused()
        {
            GameObject selected = EventSystem.current != null
                ? EventSystem.current.currentSelectedGameObject
                : null;
            return selected != null && selected.GetComponentInParent<InputField>() != null;
        }

        /// <summary>
        /// Order matters: the player's operation slots and consumable visuals are cleared first,
        /// fresh records are built, and only then are the defaults painted. With currentSourceIndex
        /// back at 0, RefreshCurrentFromSource leaves the current slot empty.
        /// </summary>
        public void ResetRuntimeState()
        {
            ClearRegularGameplaySlots();
            ClearConsumableSlots();
            InitializeEmptySlotStates();
            currentSlotPage = 0;
            selectedSlotIndex = -1;
            currentSourceIndex = 0;
            SetHealth(0, 1, true);
            SetMana(0, 1, true);
            SetShield(0, 1, true);
            SetAbility(0, 1, true);
            SetExperience(0, 1, 0, true);
            SetCurrency(0);
            SetPlayerStatus(0, "Peace");
            SetMountState(false, true);
            RefreshCurrentFromSource();
            RenderVisibleSlots();
        }

        /// <summary>
        /// Null, empty or whitespace-only text falls back to "Peace"; other text is trimmed.
        /// </summary>
        public void SetPlayerStatus(string value)
        {
            if (playerStatusLabel != null)
            {
                playerStatusLabel.text = string.IsNullOrWhiteSpace(value) ? "Peace" : value.Trim();
            }
        }

        public void SetPlayerStatus(int mode, string value)
        {
            SetPlayerStatus(value);
            SetPlayerStatusIcon(mode);
        }

        /// <summary>
        /// Scales the texture so its longer side is 22 units while keeping its aspect ratio; for
        /// example a 64x32 texture gets fit 22/64 = 0.34375 and a size of 22x11. The icon is then
        /// placed at the centre plus the per-mode optical offset.
        /// </summary>
        private void SetPlayerStatusIcon(int mode)
        {
            if (playerStatusIcon == null) return;
            Texture texture = playerStatusIcons != null && mode >= 0 && mode < playerStatusIcons.Length
                ? playerStatusIcons[mode] : null;
            playerStatusIcon.texture = texture;
            playerStatusIcon.enabled = texture != null;
            if (texture == null) return;

            float fit = PlayerStatusIconMaxSize / Mathf.Max(texture.width, texture.height);
            RectTransform iconRect = playerStatusIcon.rectTransform;
            iconRect.sizeDelta = new Vector2(texture.width * fit, texture.height * fit);
            Vector2 optical = mode >= 0 && mode < PlayerStatusIconOpticalOffsets.Length
                ? PlayerStatusIconOpticalOffsets[mode]
                : Vector2.zero;
            iconRect.anchoredPosition = PlayerStatusIconCenter + optical;
        }

        /// <summary>
        /// The status button acts as utility button 4, which also starts the popup realignment
        /// countdown.
        /// </summary>
        private void OnPlayerStatusClicked()
        {
            NotifyUtilityButtonClicked(4);
        }

        /// <summary>
        /// The mount button (id 8) shows the on or off texture with its full UV rect; it is
        /// clickable only when the mount is available and the chosen texture exists.
        /// </summary>
        public void SetMountState(bool isOn, bool available)
        {
            MuHotbarUtilityButton mountButton = FindUtilityButton(MountUtilityButtonId);
            if (mountButton == null) return;

            RawImage icon = mountButton.GetComponent<RawImage>();
            Texture texture = isOn ? mountOnTexture : mountOffTexture;
            if (icon != null)
            {
                icon.texture = texture;
                icon.uvRect = new Rect(0f, 0f, 1f, 1f);
                icon.enabled = texture != null;
            }

            Button button = mountButton.GetComponent<Button>();
            if (button != null) button.interactable = available && texture != null;
        }

        /// <summary>
        /// Negative quantities are clamped to 0; out-of-range indices are ignored.
        /// </summary>
        public void SetConsumableSlot(int index, string iconId, int quantity, bool interactable)
        {
            MuHotbarConsumableSlot slot = GetConsumableSlot(index);
            if (slot != null) slot.SetContent(iconId, Mathf.Max(0, quantity), interactable);
        }

        public void ClearConsumableSlot(int index)
        {
            GetConsumableSlot(index)?.Clear();
        }

        public void SetConsumableCooldown(int index, float remainingNormalized)
        {
            GetConsumableSlot(index)?.SetCooldown(remainingNormalized);
        }

        public void SetConsumableAvailability(int index, bool interactable)
        {
            GetConsumableSlot(index)?.SetInteractable(interactable);
        }

        /// <summary>
        /// After the handler changes, each consumable slot is asked to refresh its interaction
        /// state.
        /// </summary>
        public void SetConsumableClickHandler(Action<double> handler)
        {
            consumableClickHandler = handler;
            if (consumableSlots != null)
            {
                foreach (MuHotbarConsumableSlot slot in consumableSlots)
                {
                    slot?.RefreshInteraction();
                }
            }
        }

        public void SetConsumableClearHandler(Action<double> handler)
        {
            consumableClearHandler = handler;
        }

        /// <summary>
        /// Replaces both drop delegates and asks each slot to refresh its drop registration;
        /// HasConsumableDropHandlers is true only when both are set.
        /// </summary>
        public void SetConsumableDropHandlers(
            Func<double, double, double> validator,
            Action<string, DragData, DropStatus> handler)
        {
            consumableDropValidator = validator;
            consumableDropHandler = handler;
            if (consumableSlots == null) return;
            foreach (MuHotbarConsumableSlot slot in consumableSlots)
            {
                slot?.RefreshDropRegistration();
            }
        }

        /// <summary>
        /// Repaints visible slots after the assignment handler changes.
        /// </summary>
        public void SetSkillSlotClickHandler(Action<double> handler)
        {
            skillSlotClickHandler = handler;
            RenderVisibleSlots();
        }

        public void SetUtilityButtonClickHandler(Action<double> handler)
        {
            utilityButtonClickHandler = handler;
        }

        /// <summary>
        /// Falls back to the hotbar's own transform when no button has that id.
        /// </summary>
        public Transform GetUtilityButtonAnchor(int buttonId)
        {
            MuHotbarUtilityButton button = FindUtilityButton(buttonId);
            return button == null ? transform : button.transform;
        }

        public void SetUtilityButtonToggleState(int buttonId, bool active)
        {
            FindUtilityButton(buttonId)?.SetToggleVisual(active);
        }

        public void SetUtilityButtonTooltip(int buttonId, string value)
        {
            FindUtilityButton(buttonId)?.SetTooltip(value);
        }

        /// <summary>
        /// Linear search by ButtonId rather than by array position; the first match wins.
        /// </summary>
        private MuHotbarUtilityButton FindUtilityButton(int buttonId)
        {
            if (utilityButtons != null)
            {
                foreach (MuHotbarUtilityButton button in utilityButtons)
                {
                    if (button != null && button.ButtonId == buttonId) return button;
                }
            }
            return null;
        }

        /// <summary>
        /// The target fill is current/maximum clamped to 0..1, and the label shows both raw
        /// numbers. Without immediate, Update eases the bar toward the new target.
        /// </summary>
        public void SetHealth(long current, long maximum, bool immediate = false)
        {
            targetHealth = Ratio(current, maximum);
            SetPairLabel(healthLabel, current, maximum);
            if (immediate)
            {
                displayedHealth = targetHealth;
                WriteFill(healthFill, displayedHealth);
            }
        }

        public void SetMana(long current, long maximum, bool immediate = false)
        {
            targetMana = Ratio(current, maximum);
            SetPairLabel(manaLabel, current, maximum);
            if (immediate)
            {
                displayedMana = targetMana;
                WriteFill(manaFill, displayedMana);
            }
        }

        public void SetShield(long current, long maximum, bool immediate = false)
        {
            targetShield = Ratio(current, maximum);
            SetPairLabel(shieldLabel, current, maximum);
            if (immediate)
            {
                displayedShield = targetShield;
                WriteFill(shieldFill, displayedShield);
            }
        }

        public void SetAbility(long current, long maximum, bool immediate = false)
        {
            targetAbility = Ratio(current, maximum);
            SetPairLabel(abilityLabel, current, maximum);
            if (immediate)
            {
                displayedAbility = targetAbility;
                WriteFill(abilityFill, displayedAbility);
            }
        }

        /// <summary>
        /// For example, 1234 of 5000 gives a target of 0.2468 and a percent label of "24.68%". When
        /// no separate level label is assigned, the level is prefixed onto the experience text
        /// instead; negative levels are shown as 0.
        /// </summary>
        public void SetExperience(long current, long required, int level,
            bool immediate = false)
        {
            targetExperience = Ratio(current, required);
            string valueText = FormatNumber(current) + " / " + FormatNumber(required);
            if (experiencePercentLabel != null)
            {
                experiencePercentLabel.text =
                    (targetExperience * 100f).ToString("0.00", CultureInfo.InvariantCulture) + "%";
            }
            if (experienceLabel != null)
            {
                experienceLabel.text = levelLabel == null
                    ? "Lv " + Mathf.Max(0, level) + "  " + valueText
                    : valueText;
            }
            if (levelLabel != null) levelLabel.text = "Lv " + Mathf.Max(0, level);
            if (immediate)
            {
                displayedExperience = targetExperience;
                WriteExperience(experienceFill, experienceSegmentLabel, displayedExperience);
            }
        }

        /// <summary>
        /// Sets only the bar and the percent label; the value and level labels keep their previous
        /// text.
        /// </summary>
        public void SetExperiencePercent(float normalized, bool immediate = false)
        {
            targetExperience = Mathf.Clamp01(normalized);
            if (experiencePercentLabel != null)
            {
                experiencePercentLabel.text =
                    (targetExperience * 100f).ToString("0.00", CultureInfo.InvariantCulture) + "%";
            }
            if (immediate)
            {
                displayedExperience = targetExperience;
                WriteExperience(experienceFill, experienceSegmentLabel, displayedExperience);
            }
        }

        public void SetCurrency(long amount)
        {
            if (currencyLabel != null) currencyLabel.text = FormatNumber(amount);
        }

        /// <summary>
        /// Sprite-based content: clears IconId so ApplyStateToVisual uses the sprite; the gameplay
        /// binding, cooldown and range fields are left unchanged.
        /// </summary>
        public void SetSlot(int index, Sprite icon, string shortcut, int quantity = 0,
            bool interactable = true)
        {
            SlotState state = GetSlotState(index);
            if (state == null) return;
            state.Icon = icon;
            state.IconId = string.Empty;
            state.Shortcut = string.IsNullOrEmpty(shortcut) ? DefaultShortcut(index) : shortcut;
            state.Quantity = Mathf.Max(0, quantity);
            state.Interactable = interactable;
            RefreshSlotAndCurrent(index);
        }

        /// <summary>
        /// Id-based content takes precedence over a sprite when painted. The new gameplay slot's
        /// active flag follows interactable; negative maxRange becomes 0.
        /// </summary>
        public void SetSkillSlot(int index, string iconId, string shortcut,
            int gameplaySlot, int slotSet, int locateMode, float maxRange, bool interactable)
        {
            SlotState state = GetSlotState(index);
            if (state == null) return;
            state.Icon = null;
            state.IconId = iconId ?? string.Empty;
            state.Shortcut = string.IsNullOrEmpty(shortcut) ? DefaultShortcut(index) : shortcut;
            state.Quantity = 0;
            state.Interactable = interactable;
            state.GameplaySlot = gameplaySlot;
            state.SlotSet = slotSet;
            state.LocateMode = locateMode;
            state.MaxRange = Mathf.Max(0f, maxRange);
            SetGameplaySlotActive(state.GameplaySlot, state.Interactable);
            RefreshSlotAndCurrent(index);
        }

        /// <summary>
        /// The old gameplay slot is deactivated before the record is reset to UnboundGameplaySlot,
        /// because after the reset the previous slot number is gone.
        /// </summary>
        public void ClearSlot(int index, string shortcut = "")
        {
            SlotState state = GetSlotState(index);
            if (state == null) return;
            SetGameplaySlotActive(state.GameplaySlot, false);
            state.Icon = null;
            state.IconId = string.Empty;
            state.Shortcut = string.IsNullOrEmpty(shortcut) ? DefaultShortcut(index) : shortcut;
            state.Quantity = 0;
            state.Interactable = false;
            state.Cooldown = 0f;
            state.GameplaySlot = UnboundGameplaySlot;
            state.SlotSet = 0;
            state.LocateMode = 0;
            state.MaxRange = 0f;
            RefreshSlotAndCurrent(index);
        }

        /// <summary>
        /// The operation slot is always updated, but the visual is only touched when the flag
        /// actually changes; if this slot is the current source, the current slot is recopied and
        /// repainted too.
        /// </summary>
        public void SetSlotAvailability(int index, bool interactable)
        {
            SlotState state = GetSlotState(index);
            if (state == null) return;
            SetGameplaySlotActive(state.GameplaySlot, interactable);
            if (state.Interactable == interactable) return;
            state.Interactable = interactable;
            int visual = LogicalToVisualIndex(index);
            if (visual >= 0 && slots[visual] != null) slots[visual].SetInteractable(interactable);
            if (index == currentSourceIndex)
            {
                RefreshCurrentFromSource();
                ApplyStateToVisual(CurrentSlotIndex, CurrentSlotIndex);
            }
        }

        /// <summary>
        /// Cooldown is clamped to 0..1. For the current source, only the cooldown is copied to the
        /// current slot instead of recopying the whole record.
        /// </summary>
        public void SetSlotCooldown(int index, float remainingNormalized)
        {
            SlotState state = GetSlotState(index);
            if (state == null) return;
            state.Cooldown = Mathf.Clamp01(remainingNormalized);
            int visual = LogicalToVisualIndex(index);
            if (visual >= 0 && slots[visual] != null) slots[visual].SetCooldown(state.Cooldown);
            if (index == currentSourceIndex)
            {
                slotStates[CurrentSlotIndex].Cooldown = state.Cooldown;
                if (slots != null && slots.Length > CurrentSlotIndex &&
                    slots[CurrentSlotIndex] != null)
                {
                    slots[CurrentSlotIndex].SetCooldown(state.Cooldown);
                }
            }
        }

        /// <summary>
        /// Only gameplay slots 9..11 are accepted here; 0..8 follow skill slot availability.
        /// </summary>
        public void SetAuxiliarySlotAvailability(int gameplaySlot, bool active)
        {
            if (gameplaySlot < 9 || gameplaySlot > 11) return;
            SetOperationSlotActive(gameplaySlot, active);
        }

        /// <summary>
        /// Accepts logical indices 1..8 only; the chosen slot becomes the source of the current
        /// slot. RefreshSelection then sets every slot's selected visual to false.
        /// </summary>
        public void SelectSlot(int index)
        {
            if (index <= CurrentSlotIndex || index > HotkeySlotCount) return;
            currentSourceIndex = index;
            selectedSlotIndex = index;
            RefreshCurrentFromSource();
            ApplyStateToVisual(CurrentSlotIndex, CurrentSlotIndex);
            RefreshSelection();
        }

        /// <summary>
        /// Gameplay slot 0 maps to visual slot 0; any other value is used directly as a logical
        /// index and must match slotSet. As a side effect, this switches to the page holding that
        /// slot: for example, 6 gives page (6-1)/4 = 1 and visual 2, and the page switch may fire
        /// onSlotPageChanged.
        /// </summary>
        public Vector3 GetSkillWorldPosition(int slotSet, int gameplaySlot)
        {
            if (slots == null || slots.Length <= 0) return transform.position;
            if (gameplaySlot == 0)
            {
                return slots[0] != null ? slots[0].transform.position : transform.position;
            }

            int logicalIndex = gameplaySlot;
            SlotState state = GetSlotState(logicalIndex);
            if (state == null || state.SlotSet != slotSet) return transform.position;

            int page = (logicalIndex - 1) / HotkeySlotsPerPage;
            SetSlotPage(page);

            int visualIndex = LogicalToVisualIndex(logicalIndex);
            return visualIndex >= 0 && visualIndex < slots.Length && slots[visualIndex] != null
                ? slots[visualIndex].transform.position
                : transform.position;
        }

        /// <summary>
        /// Clamps to 0..1 rather than wrapping; it always repaints, but raises the event only when
        /// the page really changed.
        /// </summary>
        public void SetSlotPage(int pageIndex)
        {
            int clamped = Mathf.Clamp(pageIndex, 0, HotkeyPageCount - 1);
            bool changed = clamped != currentSlotPage;
            currentSlotPage = clamped;
            RenderVisibleSlots();
            if (changed) onSlotPageChanged.Invoke(currentSlotPage);
        }

        public void NextSlotPage()
        {
            // Wraps around: from page 1 it goes to 0.
            SetSlotPage((currentSlotPage + 1) % HotkeyPageCount);
        }

        public void PreviousSlotPage()
        {
            // Adding the page count before the modulo avoids a negative result: from page 0 this
            // gives (0+2-1)%2 = 1.
            SetSlotPage((currentSlotPage + HotkeyPageCount - 1) % HotkeyPageCount);
        }

        /// <summary>
        /// A click on visual 0 acts on the current source slot, and with no source it resolves to 0
        /// and is dropped. The click event fires before the empty check; an empty slot goes to the
        /// assignment handler instead of being selected.
        /// </summary>
        internal void NotifySlotClicked(int visualIndex)
        {
            int logicalIndex = VisualToLogicalIndex(visualIndex);
            if (logicalIndex == CurrentSlotIndex) logicalIndex = currentSourceIndex;
            if (logicalIndex <= CurrentSlotIndex || logicalIndex > HotkeySlotCount) return;
            onSlotClicked.Invoke(logicalIndex);
            SlotState state = GetSlotState(logicalIndex);
            if (state != null && state.Icon == null && string.IsNullOrEmpty(state.IconId))
            {
                skillSlotClickHandler?.Invoke(logicalIndex);
                return;
            }
            SelectSlot(logicalIndex);
        }

        internal void NotifyConsumableClicked(int index)
        {
            if (index >= 0 && index < ConsumableSlotCount) consumableClickHandler?.Invoke(index);
        }

        internal void NotifyConsumableClearRequested(int index)
        {
            if (index >= 0 && index < ConsumableSlotCount)
            {
                UnityEngine.Debug.Log("PC_CONSUMABLE_ASSIGN_REQUEST index=" + index, this);
                consumableClearHandler?.Invoke(index);
            }
        }

        /// <summary>
        /// Requires a prop id that can be read from the drag data; the Lua validator returns a
        /// number, and any value above 0.5 counts as acceptance. An exception inside the validator
        /// is logged and treated as a rejection.
        /// </summary>
        internal bool CanAcceptConsumableDrop(int index, DragData dragData)
        {
            if (index < 0 || index >= ConsumableSlotCount || consumableDropValidator == null ||
                !TryGetDraggedPropId(dragData, out double propId)) return false;
            try
            {
                return consumableDropValidator(index, propId) > 0.5;
            }
            catch (Exception exception)
            {
                UnityEngine.Debug.LogException(exception, this);
                return false;
            }
        }

        internal void NotifyConsumableDrop(int index, DragData dragData,
            DropStatus status)
        {
            if (index < 0 || index >= ConsumableSlotCount || consumableDropHandler == null) return;
            // The slot index is passed as an invariant-culture string.
            consumableDropHandler(index.ToString(CultureInfo.InvariantCulture), dragData, status);
        }

        /// <summary>
        /// A Lua handler, when installed, replaces the panel-opening fallback; its exceptions are
        /// logged so that onUtilityButtonClicked still fires afterward.
        /// </summary>
        internal void NotifyUtilityButtonClicked(int buttonId)
        {
            if (utilityButtonClickHandler != null)
            {
                try
                {
                    utilityButtonClickHandler(buttonId);
                }
                catch (Exception exception)
                {
                    UnityEngine.Debug.LogException(exception, this);
                }
            }
            else
            {
                string panelName = GetUtilityPanelName(buttonId);
                if (!string.IsNullOrEmpty(panelName)) PanelManager.Open(panelName, null, null);
            }
            onUtilityButtonClicked.Invoke(buttonId);
            if (buttonId == 4) playerStatusPopupAlignmentFrames = PlayerStatusPopupAlignmentFrames;
        }

        /// <summary>
        /// Ids outside 0..8 give an empty name, which NotifyUtilityButtonClicked treats as "open
        /// nothing".
        /// </summary>
        public static string GetUtilityPanelName(int buttonId)
        {
            return buttonId >= 0 && buttonId < UtilityPanels.Length ? UtilityPanels[buttonId] : string.Empty;
        }

        /// <summary>
        /// Every record starts empty with its default shortcut and the unbound gameplay slot, so no
        /// operation slot is tied to it.
        /// </summary>
        private void InitializeEmptySlotStates()
        {
            slotStates = new SlotState[9];
            for (int i = 0; i < slotStates.Length; i++)
            {
                slotStates[i] = new SlotState
                {
                    IconId = string.Empty,
                    Shortcut = DefaultShortcut(i),
                    GameplaySlot = UnboundGameplaySlot
                };
            }
        }

        private MuHotbarConsumableSlot GetConsumableSlot(int index)
        {
            return consumableSlots == null || index < 0 || index >= consumableSlots.Length
                ? null
                : consumableSlots[index];
        }

        /// <summary>
        /// Expects dragData.data to be a Lua table with a "prop" table holding a numeric "id". Any
        /// missing level, conversion error, NaN or infinity returns false with propId 0, and the
        /// nested Lua table reference is disposed in every case.
        /// </summary>
        private static bool TryGetDraggedPropId(DragData dragData, out double propId)
        {
            propId = 0d;
            LuaTable metadata = dragData?.data as LuaTable;
            if (metadata == null) return false;
            LuaTable prop = null;
            try
            {
                prop = metadata.Get<LuaTable>("prop");
                if (prop == null) return false;
                object value = prop.Get<object>("id");
                if (value == null) return false;
                propId = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                return !double.IsNaN(propId) && !double.IsInfinity(propId);
            }
            catch (Exception)
            {
                propId = 0d;
                return false;
            }
            finally
            {
                prop?.Dispose();
            }
        }

        private void ClearConsumableSlots()
        {
            if (consumableSlots == null) return;
            foreach (MuHotbarConsumableSlot slot in consumableSlots) slot?.Clear();
        }

        private SlotState GetSlotState(int index)
        {
            return slotStates == null || !IsValidSlot(index) ? null : slotStates[index];
        }

        /// <summary>
        /// Copies every field from the source record except the shortcut, which is fixed to the
        /// current slot's "S"; it does nothing when no source is set.
        /// </summary>
        private void RefreshCurrentFromSource()
        {
            if (slotStates == null || currentSourceIndex <= CurrentSlotIndex ||
                currentSourceIndex >= slotStates.Length) return;
            SlotState source = slotStates[currentSourceIndex];
            SlotState current = slotStates[CurrentSlotIndex];
            current.Icon = source.Icon;
            current.IconId = source.IconId;
            current.Shortcut = DefaultShortcut(CurrentSlotIndex);
            current.Quantity = source.Quantity;
            current.Interactable = source.Interactable;
            current.Cooldown = source.Cooldown;
            current.GameplaySlot = source.GameplaySlot;
            current.SlotSet = source.SlotSet;
            current.LocateMode = source.LocateMode;
            current.MaxRange = source.MaxRange;
        }

        /// <summary>
        /// Visual 0 always shows the current record, and visuals 1..4 show logical page*4+1 through
        /// page*4+4; for example page 1 shows logical 5..8.
        /// </summary>
        private void RenderVisibleSlots()
        {
            if (slots == null || slotStates == null) return;
            if (slots.Length > CurrentSlotIndex)
            {
                ApplyStateToVisual(CurrentSlotIndex, CurrentSlotIndex);
            }
            for (int visual = 1; visual <= HotkeySlotsPerPage && visual < slots.Length; visual++)
            {
                int logical = currentSlotPage * HotkeySlotsPerPage + visual;
                ApplyStateToVisual(visual, logical);
            }
            pageButton?.SetPage(currentSlotPage);
        }

        /// <summary>
        /// IconId content is painted in preference to the Sprite; the selected highlight is always
        /// cleared here.
        /// </summary>
        private void ApplyStateToVisual(int visualIndex, int logicalIndex)
        {
            if (slots == null || visualIndex < 0 || visualIndex >= slots.Length ||
                !IsValidSlot(logicalIndex)) return;
            MuHotbarSlot slot = slots[visualIndex];
            SlotState state = slotStates[logicalIndex];
            if (slot == null || state == null) return;
            if (!string.IsNullOrEmpty(state.IconId))
            {
                slot.SetContent(
                    state.IconId, state.Shortcut,
                    state.Quantity, state.Interactable,
                    state.GameplaySlot, state.SlotSet,
                    state.LocateMode, state.MaxRange);
            }
            else
            {
                slot.SetContent(
                    state.Icon, state.Shortcut,
                    state.Quantity, state.Interactable,
                    state.GameplaySlot, state.SlotSet,
                    state.LocateMode, state.MaxRange);
            }
            slot.SetCooldown(state.Cooldown);
            slot.SetSelected(false);
        }

        /// <summary>
        /// A slot on the hidden page gets no visual repaint, but the current slot is still
        /// refreshed if that slot is its source.
        /// </summary>
        private void RefreshSlotAndCurrent(int logicalIndex)
        {
            int visual = LogicalToVisualIndex(logicalIndex);
            if (visual >= 0) ApplyStateToVisual(visual, logicalIndex);
            if (logicalIndex == currentSourceIndex)
            {
                RefreshCurrentFromSource();
                ApplyStateToVisual(CurrentSlotIndex, CurrentSlotIndex);
            }
        }

        private void RefreshSelection()
        {
            if (slots == null) return;
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i] != null) slots[i].SetSelected(false);
            }
        }

        /// <summary>
        /// For example, on page 1 logical 6 gives firstInPage 5 and visual 2, while logical 2 gives
        /// visual -2, which is reported as -1 (not visible).
        /// </summary>
        private int LogicalToVisualIndex(int logicalIndex)
        {
            if (logicalIndex == CurrentSlotIndex) return CurrentSlotIndex;
            int firstInPage = currentSlotPage * HotkeySlotsPerPage + 1;
            int visual = logicalIndex - firstInPage + 1;
            return visual < 1 || visual > HotkeySlotsPerPage ? -1 : visual;
        }

        /// <summary>
        /// Returns -1 for visuals outside 1..4, which callers reject as an invalid logical index.
        /// </summary>
        private int VisualToLogicalIndex(int visualIndex)
        {
            if (visualIndex == CurrentSlotIndex) return CurrentSlotIndex;
            if (visualIndex < 1 || visualIndex > HotkeySlotsPerPage) return CurrentSlotIndex - 1;
            return currentSlotPage * HotkeySlotsPerPage + visualIndex;
        }

        private static bool IsValidSlot(int index) => index >= CurrentSlotIndex && index <= HotkeySlotCount;

        private static string DefaultShortcut(int index)
        {
            if (index < 0) return string.Empty;
            return index == 0 ? "S" : index.ToString();
        }

        /// <summary>
        /// Returns 0 when maximum is 0 or negative and clamps the result to 0..1; for example
        /// 37/200 gives 0.185 and 150/100 gives 1.
        /// </summary>
        private static float Ratio(long current, long maximum)
        {
            return maximum <= 0 ? 0f : (float)Math.Max(0d, Math.Min(1d, (double)current / maximum));
        }

        /// <summary>
        /// Negative values are displayed as 0.
        /// </summary>
        private static string FormatNumber(long value)
        {
            return Math.Max(0L, value).ToString(CultureInfo.InvariantCulture);
        }

        private static void SetPairLabel(Text label, long current, long maximum)
        {
            if (label != null) label.text = FormatNumber(current) + "/" + FormatNumber(maximum);
        }

        private static void WriteFill(Image image, float value)
        {
            if (image != null) image.fillAmount = Mathf.Clamp01(value);
        }

        private static void WriteExperience(Image fill, Text segmentLabel, float normalized)
        {
            WriteFill(fill, normalized);
            // The segment label is always blanked, whatever the value.
            if (segmentLabel != null) segmentLabel.text = string.Empty;
        }

        private static float MoveFill(Image image, float current, float target, float maxDelta)
        {
            float displayed = Mathf.MoveTowards(current, target, maxDelta);
            WriteFill(image, displayed);
            return displayed;
        }

        /// <summary>
        /// Only regular gameplay slots 0..8 are forwarded, so UnboundGameplaySlot and auxiliary
        /// values are ignored here.
        /// </summary>
        private static void SetGameplaySlotActive(int gameplaySlot, bool active)
        {
            if (gameplaySlot < 0 || gameplaySlot > 8) return;
            SetOperationSlotActive(gameplaySlot, active);
        }

        private static void SetOperationSlotActive(int gameplaySlot, bool active)
        {
            // This is a no-op when the followed scene target is not an IModelEntity, for example
            // before a player exists.
            IModelEntity player = SceneCenter.followTarget as IModelEntity;
            if (player != null) player.operation.SetSlotActive(gameplaySlot, active);
        }

        /// <summary>
        /// Deactivates regular slots 0..8 only; auxiliary slots 9..11 keep their state.
        /// </summary>
        private static void ClearRegularGameplaySlots()
        {
            for (int gameplaySlot = 0; gameplaySlot <= 8; gameplaySlot++)
            {
                SetOperationSlotActive(gameplaySlot, false);
            }
        }

        /// <summary>
        /// Mutable per-slot record; GameplaySlot, SlotSet, LocateMode and MaxRange are set only by
        /// SetSkillSlot and are passed through to the visual slot.
        /// </summary>
        private sealed class SlotState
        {
            public Sprite Icon;
            public string IconId;
            public string Shortcut;
            public int Quantity;
            public bool Interactable;
            public float Cooldown;
            public int GameplaySlot;
            public int SlotSet;
            public int LocateMode;
            public float MaxRange;
        }
    }
}
