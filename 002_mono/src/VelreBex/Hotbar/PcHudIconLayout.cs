/*
 * Rearranges the desktop HUD's icon panels once the UI platform profile reports desktop. A
 * coroutine started with the component polls each frame for named scene panels. It binds each one
 * by resizing grid layouts, placing hand-mark cells, attaching helper components, scaling or
 * moving whole blocks, and hiding utility buttons. Three instance-ID sets record which roots were
 * already bound, scaled or moved, so these one-time edits are not repeated on later frames. The
 * static helpers then size and center each icon's art, effects, labels and badges in world space
 * around a point near the top of its cell.
 */
using game.ui;
using mono.ui.grid;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace VelreBex.Hotbar
{
    /// <summary>
    /// Added to the hotbar owner by Attach and driven from Start; only one can sit on a GameObject.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class PcHudIconLayout : MonoBehaviour
    {
        /// <summary>
        /// Target rendered edge, in UI units, of every square icon visual.
        /// </summary>
        public const float IconSize = 44f;
        public const float ChatArtSize = 30f;
        public const float ChatArcSize = 58f;
        public const float FunctionPreviewTextureBoxSize = 47.31183f;
        public const float CellWidth = 58f;
        public const float TopCellWidth = 56f;
        public const float CellHeight = 62f;
        public const float VisualContentHeight = 55f;
        public const float MainSwitchHorizontalOffset = -7f;
        public const float ChangeJobTextGap = 2f;
        public const float ChangeJobProgressAuthoredY = 26.71999f;
        public const float ChangeJobProgressShiftRatio = 0.5f;
        public const float TopRightUpperRowOffset = 58f;
        public const float AuthoredIconSize = CellWidth;
        /// <summary>
        /// 44 / 58, about 0.759: how much an icon drawn for a 58-unit cell shrinks to reach
        /// IconSize.
        /// </summary>
        public const float VisualScale = IconSize / AuthoredIconSize;

        /// <summary>
        /// Multipliers for the minimap and player-status children, and offsets for whole blocks;
        /// each is applied once per root by ScaleHudContentsOnce or MoveHudBlockOnce.
        /// </summary>
        public const float MiniMapScale = 0.7f;
        public const float PlayerStatusScale = 0.8f;
        public const float TopIconBlockMoveRight = 68.4f;
        public const float RightIconBlockMoveUp = 44.4f;
        public const float DrawerMoveUp = 96f;
        /// <summary>
        /// Within this class these three are only written into the buff strip log line.
        /// </summary>
        public const float BuffStripRightMargin = 24f;
        public const float BuffStripBottomMargin = 8f;
        public const float BuffStripStep = 32f;

        /// <summary>
        /// Frame budget for each of two waits: the desktop-profile check and the panel-binding
        /// loop.
        /// </summary>
        private const int BindFrameLimit = 300;

        /// <summary>
        /// Instance IDs of panel roots whose layouts were already configured, so the per-frame
        /// retry loop does not redo them.
        /// </summary>
        private readonly HashSet<int> boundRoots = new HashSet<int>();
        /// <summary>
        /// Roots whose children were already scaled; scaling again would compound the factor.
        /// </summary>
        private readonly HashSet<int> scaledHudRoots = new HashSet<int>();
        /// <summary>
        /// Roots already offset by MoveHudBlockOnce, plus buff strips whose bind message was
        /// logged; one set stops both from happening twice.
        /// </summary>
        private readonly HashSet<int> positionedHudRoots = new HashSet<int>();

        /// <summary>
        /// Adds the layout component to the hotbar owner's GameObject; a null owner or an existing
        /// component makes this a no-op.
        /// </summary>
        public static void Attach(MuHotbarView owner)
        {
            if (owner == null || owner.GetComponent<PcHudIconLayout>() != null)
            {
                return;
            }

            owner.gameObject.AddComponent<PcHudIconLayout>();
        }

        public static Vector2 FitVisualSize(Vector2 authoredSize, float authoredScale)
        {
            return new Vector2(IconSize, IconSize);
        }

        public static void NormalizeIconForValidation(RectTransform root)
        {
            NormalizeIcon(root, AuthoredIconSize);
        }

        public static void NormalizeIconForValidation(RectTransform root, float cellWidth)
        {
            NormalizeIcon(root, cellWidth);
        }

        public static void ConfigureAlignedLayoutForValidation(GridLayout_Align layout, bool vertical)
        {
            layout.columnWidth = vertical ? CellWidth : TopCellWidth;
            layout.rowHeight = CellHeight;
            layout.itemInterval = Vector2.zero;
            layout.SetDirty();
        }

        /// <summary>
        /// Unity runs this as a coroutine because it returns IEnumerator, so it can wait across
        /// frames while the HUD panels are still being created.
        /// </summary>
        private IEnumerator Start()
        {
            int profileFrame = 0;
            // Waits up to 300 frames for the desktop profile. If it is still not desktop after
            // that, no layout change is made at all.
            while (!main.UiPlatformProfile.IsDesktop && profileFrame < BindFrameLimit)
            {
                profileFrame++;
                yield return null;
            }
            if (!main.UiPlatformProfile.IsDesktop)
            {
                yield break;
            }

            // Binds the drawer once before the loop, since it can be found from this component's
            // own ancestors without a scene search.
            BindBottomRight(transform);
            // Every binder runs every frame. The bound-root sets keep finished panels from being
            // reconfigured, while the chat and buff binders reapply their sizes on each pass.
            for (int frame = 0; frame < BindFrameLimit; frame++)
            {
                bool left = BindAlignedPanel("TopLeftPanel_Module", true);
                bool mid = BindAlignedPanel("TopMidPanel_Scene", false);
                bool right = BindTopRight();
                bool drawer = BindBottomRight(transform);
                bool chat = BindChatButton();
                bool buffs = BindBottomMidBuffs();
                bool hudScale = BindDesktopHudScale();

                // Stops as soon as all seven report success on the same frame; otherwise it tries
                // again next frame until the limit, then logs a warning.
                if (left && mid && right && drawer && chat && buffs && hudScale)
                {
                    yield break;
                }

                yield return null;
            }

            Debug.LogWarning("[PC HUD] Icon layout did not find every expected HUD pane within " + BindFrameLimit + " frames.", this);
        }

        /// <summary>
        /// Configures every GridLayout_Align under a named panel. Vertical panels use 58-wide
        /// columns and horizontal ones use 56. It returns false only while the panel is absent.
        /// </summary>
        private bool BindAlignedPanel(string rootName, bool vertical)
        {
            RectTransform root = FindSceneRoot(rootName);
            if (root == null)
            {
                return false;
            }

            // HashSet.Add returns false for a known ID, so the layout work runs only on the first
            // frame the panel is found, yet the method still reports success.
            int id = root.GetInstanceID();
            if (boundRoots.Add(id))
            {
                GridLayout_Align[] layouts = root.GetComponentsInChildren<GridLayout_Align>(true);
                // The horizontal top-mid panel first has its stacked layouts packed into fixed
                // 62-unit rows.
                if (!vertical)
                {
                    CompactTopRowsForValidation(layouts);
                }

                foreach (GridLayout_Align layout in layouts)
                {
                    ConfigureAlignedLayoutForValidation(layout, vertical);
                    AttachContainer(layout.transform, vertical ? CellWidth : TopCellWidth);
                }

                Debug.Log("PC_HUD_ICON_PANEL_BOUND panel=" + rootName + " layouts=" + layouts.Length + " direction=" + (vertical ? "vertical" : "horizontal"), root);
            }

            return true;
        }

        /// <summary>
        /// Groups layouts by their parent, then restacks each group downward from its highest
        /// member at CellHeight steps. Example: siblings at y 0, -80 and -150 become 0, -62 and
        /// -124. Null layouts and layouts without a parent are ignored.
        /// </summary>
        public static void CompactTopRowsForValidation(GridLayout_Align[] layouts)
        {
            Dictionary<Transform, List<RectTransform>> rows = new Dictionary<Transform, List<RectTransform>>();
            foreach (GridLayout_Align layout in layouts)
            {
                RectTransform rect = layout == null ? null : layout.transform as RectTransform;
                if (rect == null || rect.parent == null)
                {
                    continue;
                }

                List<RectTransform> row;
                if (!rows.TryGetValue(rect.parent, out row))
                {
                    row = new List<RectTransform>();
                    rows.Add(rect.parent, row);
                }
                row.Add(rect);
            }

            foreach (List<RectTransform> row in rows.Values)
            {
                // Sorts by descending anchored y, so index 0 is the topmost layout and keeps its
                // position.
                row.Sort(delegate (RectTransform left, RectTransform right)
                {
                    return right.anchoredPosition.y.CompareTo(left.anchoredPosition.y);
                });
                if (row.Count == 0)
                {
                    continue;
                }

                // Every other layout's y is computed from the top one, which removes any uneven
                // authored spacing.
                float topY = row[0].anchoredPosition.y;
                for (int index = 0; index < row.Count; index++)
                {
                    Vector2 position = row[index].anchoredPosition;
                    position.y = topY - index * CellHeight;
                    row[index].anchoredPosition = position;
                }
            }
        }

        /// <summary>
        /// Places three hand-mark cells in the top-right module, fits its icon container and
        /// squares the main switch. It fails when the panel, pane or at least three marks are
        /// missing.
        /// </summary>
        private bool BindTopRight()
        {
            RectTransform root = FindSceneRoot("TopRightPanel_Scene");
            if (root == null)
            {
                return false;
            }

            int id = root.GetInstanceID();
            // The ID is recorded before the pane checks, so a later frame returns true for this
            // root without checking it again.
            if (boundRoots.Add(id))
            {
                Transform paneTransform = root.Find("content/right_module/pane_1");
                if (paneTransform == null)
                {
                    Debug.LogError("[PC HUD] Missing top-right icon pane.", root);
                    return false;
                }

                GridLayout_HandMark pane = paneTransform.GetComponent<GridLayout_HandMark>();
                if (pane == null || pane.positioinMarks == null || pane.positioinMarks.Length < 3)
                {
                    Debug.LogError("[PC HUD] Invalid top-right hand-mark layout.", root);
                    return false;
                }
                // The top-right pane uses hand-placed marks rather than a grid, so cell positions
                // are written directly.
                ConfigureTopRightMarksForValidation(pane);

                AttachContainer(paneTransform, CellWidth);
                // The switch becomes a 44x44 square at a fixed x offset, and it is also the
                // vertical reference used to align the Auto button.
                AttachSquareContainer(root.Find("content/right_module/switch"));
                Debug.Log("PC_HUD_ICON_PANEL_BOUND panel=TopRightPanel_Scene marks=3", root);
            }

            return true;
        }

        /// <summary>
        /// Finds the chat button under the bottom-mid panel, adds its PcHudChatIconNormalized
        /// component once, and resizes the art immediately on every call.
        /// </summary>
        private bool BindChatButton()
        {
            RectTransform uiRoot = FindSceneRoot("BottomMidPanel_Scene");
            RectTransform chat = uiRoot == null ? null : uiRoot.Find("chat") as RectTransform;
            if (chat == null)
            {
                return false;
            }

            // The component is added only once, but the normalization call below repeats each
            // frame until the loop ends.
            if (chat.GetComponent<PcHudChatIconNormalized>() == null)
            {
                chat.gameObject.AddComponent<PcHudChatIconNormalized>();
            }
            NormalizeChatButtonForValidation(chat);
            return true;
        }

        /// <summary>
        /// Hides two utility buttons and hands the buff strip to a PcHudBuffStripLayout configured
        /// with the whole bottom-mid panel. It fails only while mid/buff is absent.
        /// </summary>
        private bool BindBottomMidBuffs()
        {
            RectTransform uiRoot = FindSceneRoot("BottomMidPanel_Scene");
            RectTransform buff = uiRoot == null ? null : uiRoot.Find("mid/buff") as RectTransform;
            if (buff == null)
            {
                return false;
            }

            // Re-run each frame, so a button that becomes active again before binding completes is
            // hidden again.
            SetActiveIfPresent(uiRoot, "utility/add", false);
            SetActiveIfPresent(uiRoot, "utility/hud", false);

            PcHudBuffStripLayout layout = buff.GetComponent<PcHudBuffStripLayout>();
            if (layout == null)
            {
                layout = buff.gameObject.AddComponent<PcHudBuffStripLayout>();
            }
            // Configure is called on every pass, not just when the component is first added.
            layout.Configure(uiRoot);

            // Only the log is guarded; the margins and step shown are the class constants.
            if (positionedHudRoots.Add(buff.GetInstanceID()))
            {
                Debug.Log("PC_HUD_BUFF_STRIP_BOUND direction=right_to_left rightMargin=" + BuffStripRightMargin + " bottomMargin=" + BuffStripBottomMargin + " step=" + BuffStripStep, buff);
            }
            return true;
        }

        /// <summary>
        /// Changes active state only when it differs, so repeated calls do not toggle an object
        /// that is already right. A missing root or path is ignored.
        /// </summary>
        private static void SetActiveIfPresent(Transform root, string path, bool active)
        {
            Transform child = root == null ? null : root.Find(path);
            if (child != null && child.gameObject.activeSelf != active)
            {
                child.gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// Sizes the chat background to 30 and its arc effect to 58, both centered on the chat
        /// button's own rect center. Without an effect and its UI Container, only the background is
        /// adjusted.
        /// </summary>
        public static void NormalizeChatButtonForValidation(RectTransform chat)
        {
            if (chat == null)
            {
                return;
            }

            RectTransform bg = chat.Find("content/bg") as RectTransform;
            if (bg != null)
            {
                Image image = bg.GetComponent<Image>();
                if (image != null)
                {
                    image.preserveAspect = true;
                }
                // Both the size and the center are computed against the chat rect, so the art
                // stays centered however the chat button is scaled.
                SetRenderedSize(bg, chat, ChatArtSize);
                SetWorldCenter(bg, WorldCenter(chat));
            }

            RectTransform effect = chat.Find("content/chat_effect") as RectTransform;
            RectTransform effectContainer = effect == null ? null : effect.Find("UI Container") as RectTransform;
            if (effect == null || effectContainer == null)
            {
                return;
            }

            // The effect is sized first, then its container is resized to match the same 58-unit
            // arc.
            SetRenderedSize(effect, chat, ChatArcSize);
            SetWorldCenter(effect, WorldCenter(chat));
            PcHudEffectContainer container = effectContainer.GetComponent<PcHudEffectContainer>();
            // The container's scale is reset only when the helper is first added, so that ApplyNow
            // starts from unit scale.
            if (container == null)
            {
                effectContainer.localScale = Vector3.one;
                container = effectContainer.gameObject.AddComponent<PcHudEffectContainer>();
            }
            container.ApplyNow(ChatArcSize);
        }

        /// <summary>
        /// Shrinks the player status and minimap children and shifts the top-mid and top-right icon
        /// blocks. Nothing is applied until all four targets exist, so partial layouts are avoided.
        /// </summary>
        private bool BindDesktopHudScale()
        {
            RectTransform playerUi = FindSceneRoot("TopLeftPanel_Scene");
            RectTransform player = playerUi == null ? null : playerUi.Find("content/host") as RectTransform;
            RectTransform miniUi = FindSceneRoot("TopRightPanel_Scene");
            RectTransform mini = miniUi == null ? null : miniUi.Find("content/map") as RectTransform;
            RectTransform rightModule = miniUi == null ? null : miniUi.Find("content/right_module") as RectTransform;
            RectTransform topMid = FindSceneRoot("TopMidPanel_Scene");
            if (player == null || mini == null || rightModule == null || topMid == null)
            {
                return false;
            }

            // Example: a player-status child at local (100, -50) with scale 1 ends at (80, -40)
            // with scale 0.8.
            ScaleHudContentsOnce(player, PlayerStatusScale);
            ScaleHudContentsOnce(mini, MiniMapScale);
            // The top-mid block moves 68.4 units right, and the right icon module moves 44.4 units
            // up.
            MoveHudBlockOnce(topMid, new Vector2(TopIconBlockMoveRight, 0f));
            MoveHudBlockOnce(rightModule, new Vector2(0f, RightIconBlockMoveUp));
            return true;
        }

        /// <summary>
        /// Multiplies each direct child's local x/y position and x/y scale by the factor once per
        /// root. Depth (z) is left as authored, so layering is unchanged.
        /// </summary>
        private void ScaleHudContentsOnce(RectTransform root, float factor)
        {
            if (root == null || !scaledHudRoots.Add(root.GetInstanceID()))
            {
                return;
            }
            for (int index = 0; index < root.childCount; index++)
            {
                Transform child = root.GetChild(index);
                Vector3 position = child.localPosition;
                position.x *= factor;
                position.y *= factor;
                child.localPosition = position;
                Vector3 scale = child.localScale;
                scale.x *= factor;
                scale.y *= factor;
                child.localScale = scale;
            }
            Debug.Log("PC_HUD_ELEMENT_SCALE_APPLIED element=" + root.name + " factor=" + factor.ToString("0.00"), root);
        }

        /// <summary>
        /// Adds the offset to the root's anchored position on the first call for that root only.
        /// Repeated calls would otherwise drift the block every frame.
        /// </summary>
        private void MoveHudBlockOnce(RectTransform root, Vector2 offset)
        {
            if (root == null || !positionedHudRoots.Add(root.GetInstanceID()))
            {
                return;
            }

            root.anchoredPosition += offset;
            Debug.Log("PC_HUD_BLOCK_POSITION_APPLIED element=" + root.name + " offset=" + offset, root);
        }

        /// <summary>
        /// Locates the desktop drawer by walking up from the given transform to an ancestor that
        /// owns content/sub_1/pane_1, falling back to a scene search by name.
        /// </summary>
        private bool BindBottomRight(Transform child)
        {
            // Checking ancestors first lets the drawer be bound from this component's position
            // even before the named root is searchable.
            RectTransform root = FindAncestorContaining(child, "content/sub_1/pane_1");
            if (root == null)
            {
                root = FindSceneRoot("BottomRightPanel_PC");
            }
            if (root == null)
            {
                return false;
            }

            int id = root.GetInstanceID();
            if (boundRoots.Add(id))
            {
                Transform paneTransform = root.Find("content/sub_1/pane_1");
                if (paneTransform == null)
                {
                    Debug.LogError("[PC HUD] Missing desktop drawer icon pane.", root);
                    return false;
                }

                AttachContainer(paneTransform, CellWidth);
                // The pane moves 96 units up; since the pane itself is moved, its container and
                // cells travel with it.
                MoveHudBlockOnce(paneTransform as RectTransform, new Vector2(0f, DrawerMoveUp));
                Debug.Log("PC_HUD_ICON_PANEL_BOUND panel=BottomRightPanel_PC drawer=4x4", root);
            }

            return true;
        }

        /// <summary>
        /// Puts a PcHudDrawerAlignment on the drawer pane and targets the first top-right hand-mark
        /// cell. It returns quietly if any panel, pane or mark is missing.
        /// </summary>
        private static void AlignDrawerUnderTopRight()
        {
            RectTransform uiRoot = FindSceneRoot("TopRightPanel_Scene");
            RectTransform drawerUi = FindSceneRoot("BottomRightPanel_PC");
            if (uiRoot == null || drawerUi == null)
            {
                return;
            }

            RectTransform source = uiRoot.Find("content/right_module/pane_1") as RectTransform;
            RectTransform host = drawerUi.Find("content/sub_1/pane_1") as RectTransform;
            if (source == null || host == null)
            {
                return;
            }

            GridLayout_HandMark sourcePane = source.GetComponent<GridLayout_HandMark>();
            RectTransform sourceCell = sourcePane == null || sourcePane.positioinMarks == null || sourcePane.positioinMarks.Length == 0
                ? null
                : sourcePane.positioinMarks[0].GetComponent<RectTransform>();
            if (sourceCell == null)
            {
                return;
            }

            PcHudDrawerAlignment alignment = host.GetComponent<PcHudDrawerAlignment>();
            if (alignment == null)
            {
                alignment = host.gameObject.AddComponent<PcHudDrawerAlignment>();
            }
            alignment.SetTarget(sourceCell);
        }

        /// <summary>
        /// Adds or reuses a PcHudIconContainer on the pane's UI Container child and sets its cell
        /// width. A pane without that child is only logged.
        /// </summary>
        private static void AttachContainer(Transform pane, float cellWidth)
        {
            if (pane == null)
            {
                return;
            }

            Transform child = pane.Find("UI Container");
            if (child == null)
            {
                Debug.LogError("[PC HUD] Missing UI Container under " + pane.name + ".", pane);
                return;
            }

            PcHudIconContainer container = child.GetComponent<PcHudIconContainer>();
            if (container == null)
            {
                container = child.gameObject.AddComponent<PcHudIconContainer>();
            }

            container.Configure(cellWidth);
        }

        /// <summary>
        /// Makes the owner a 44x44 square at the main switch's x offset and adds
        /// PcHudSquareContainer to its UI Container if one exists. A null or non-rect owner is
        /// skipped.
        /// </summary>
        private static void AttachSquareContainer(Transform owner)
        {
            RectTransform ownerRect = owner as RectTransform;
            if (ownerRect == null)
            {
                return;
            }

            SetLocalSize(ownerRect, IconSize, IconSize);
            AlignMainSwitchColumnForValidation(ownerRect);

            Transform child = owner.Find("UI Container");
            if (child != null && child.GetComponent<PcHudSquareContainer>() == null)
            {
                child.gameObject.AddComponent<PcHudSquareContainer>();
            }
        }

        /// <summary>
        /// Replaces only x with -7, keeping the authored y so the switch stays in its row.
        /// </summary>
        public static void AlignMainSwitchColumnForValidation(RectTransform owner)
        {
            if (owner == null)
            {
                return;
            }

            Vector2 position = owner.anchoredPosition;
            position.x = MainSwitchHorizontalOffset;
            owner.anchoredPosition = position;
        }

        /// <summary>
        /// Indexes 0 to 2 directly, so the caller must supply at least three marks; BindTopRight
        /// checks this first.
        /// </summary>
        public static void ConfigureTopRightMarksForValidation(GridLayout_HandMark layout)
        {
            SetMark(layout.positioinMarks[0], new Vector2(0f, 0f));
            // Mark 0 sits at the origin, mark 2 one cell to its left, and mark 1 above mark 2 by
            // TopRightUpperRowOffset, forming a two-column, two-row corner.
            SetMark(layout.positioinMarks[1], new Vector2(-CellWidth, TopRightUpperRowOffset));
            SetMark(layout.positioinMarks[2], new Vector2(-CellWidth, 0f));
            RefreshHandMarkLayout(layout);
        }

        private static void SetMark(GameObject mark, Vector2 position)
        {
            RectTransform rect = mark == null ? null : mark.GetComponent<RectTransform>();
            if (rect == null)
            {
                return;
            }

            rect.anchoredPosition = position;
            rect.sizeDelta = new Vector2(CellWidth, CellHeight);
        }

        /// <summary>
        /// Looked up once by reflection; if the field is absent the lookup yields null and only
        /// SetDirty runs.
        /// </summary>
        private static readonly FieldInfo HandMarkCollectedField = typeof(GridLayoutHandMark_Dll).GetField("_collected", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Clears the private _collected flag before SetDirty, so the hand-mark layout gathers its
        /// marks again rather than reusing earlier results.
        /// </summary>
        private static void RefreshHandMarkLayout(GridLayout_HandMark layout)
        {
            if (HandMarkCollectedField != null)
            {
                HandMarkCollectedField.SetValue(layout, false);
            }
            layout.SetDirty();
        }

        /// <summary>
        /// Returns the nearest transform, starting with the given one itself, whose subtree
        /// contains the path, or null if none does.
        /// </summary>
        private static RectTransform FindAncestorContaining(Transform child, string path)
        {
            for (Transform current = child; current != null; current = current.parent)
            {
                if (current.Find(path) != null)
                {
                    return current as RectTransform;
                }
            }

            return null;
        }

        /// <summary>
        /// Resources.FindObjectsOfTypeAll also returns inactive objects and assets. The scene
        /// validity check keeps only objects living in a loaded scene, and the first exact-name
        /// match wins.
        /// </summary>
        private static RectTransform FindSceneRoot(string name)
        {
            foreach (RectTransform candidate in Resources.FindObjectsOfTypeAll<RectTransform>())
            {
                if (candidate != null && candidate.gameObject.scene.IsValid()
                    && string.Equals(candidate.name, name, System.StringComparison.Ordinal))
                {
                    return candidate;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds or reuses PcHudIconNormalized with the cell width, then applies the sizes once
        /// immediately.
        /// </summary>
        internal static void NormalizeIcon(RectTransform root, float cellWidth)
        {
            if (root == null)
            {
                return;
            }

            PcHudIconNormalized normalized = root.GetComponent<PcHudIconNormalized>();
            if (normalized == null)
            {
                normalized = root.gameObject.AddComponent<PcHudIconNormalized>();
            }
            normalized.Configure(cellWidth);

            ApplyDimensionsOnly(root, cellWidth);
        }

        /// <summary>
        /// Icons not named MainButton_ have every rect in their subtree, the root included, forced
        /// to 44x44. MainButton_ icons get a cellWidth x 62 cell with the art placed relative to a
        /// point 22 units below the cell top.
        /// </summary>
        internal static void ApplyDimensionsOnly(RectTransform root, float cellWidth)
        {
            if (root == null)
            {
                return;
            }

            // GetComponentsInChildren includes the root and inactive children, so hidden parts are
            // resized too.
            if (!root.name.StartsWith("MainButton_", System.StringComparison.Ordinal))
            {
                foreach (RectTransform child in root.GetComponentsInChildren<RectTransform>(true))
                {
                    SetLocalSize(child, IconSize, IconSize);
                }

                return;
            }

            // Resizing the root first matters because later steps read its rect to find the top
            // edge and icon center.
            root.sizeDelta = new Vector2(cellWidth, CellHeight);
            // Download buttons keep their rect but have every Graphic under bg and icon turned
            // off.
            if (root.name.StartsWith("MainButton_Download", System.StringComparison.Ordinal))
            {
                DisableGraphics(root.Find("bg"));
                DisableGraphics(root.Find("icon"));
            }
            // Collected once after the root resize and reused by the following passes.
            RectTransform[] descendants = root.GetComponentsInChildren<RectTransform>(true);

            // The NurturingTips click/icon is fitted to the 58x55 content box and pinned to the
            // cell top.
            if (root.name.StartsWith("MainButton_NurturingTips", System.StringComparison.Ordinal))
            {
                RectTransform healer = root.Find("click/icon") as RectTransform;
                if (healer != null)
                {
                    SetLocalSize(healer, CellWidth, VisualContentHeight);
                    AlignTopCenter(healer, root);
                }
            }

            foreach (RectTransform rect in descendants)
            {
                // Only direct children authored at roughly 58 wide by 69 tall qualify (width
                // 57–60, height 68–70), excluding any named effect. Example: a 58x69 child becomes
                // 58x55, aligned to the cell top.
                if (rect.parent != root || rect.sizeDelta.x < 57f || rect.sizeDelta.x > 60f
                    || rect.sizeDelta.y < 68f || rect.sizeDelta.y > 70f
                    || string.Equals(rect.name, "effect", System.StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                SetLocalSize(rect, CellWidth, VisualContentHeight);
                AlignTopCenter(rect, root);
            }

            // The shared icon center is computed after the content boxes move. It uses the
            // horizontal center of the root and sits half an icon below the root's top edge.
            Vector3 expectedIconCenter = GetIconCenterWorld(root);
            foreach (RectTransform rect in descendants)
            {
                if (string.Equals(rect.name, "HudIconArt", System.StringComparison.Ordinal)
                    || string.Equals(rect.name, "HudIconBase", System.StringComparison.Ordinal))
                {
                    SetRenderedSize(rect, root, IconSize);
                    SetWorldCenter(rect, expectedIconCenter);
                    // Runs after sizing so event buttons with a sprite are visible again at full
                    // opacity.
                    RestoreEventArtIfRequired(root, rect);
                }
                else if (string.Equals(rect.name, "effect", System.StringComparison.OrdinalIgnoreCase))
                {
                    SetWorldCenter(rect, expectedIconCenter);
                }
                else if (string.Equals(rect.name, "UI Container", System.StringComparison.Ordinal) && rect.parent != null
                    && string.Equals(rect.parent.name, "effect", System.StringComparison.OrdinalIgnoreCase))
                {
                    PcHudEffectContainer container = rect.GetComponent<PcHudEffectContainer>();
                    if (container == null)
                    {
                        container = rect.gameObject.AddComponent<PcHudEffectContainer>();
                    }
                    container.ApplyNow(IconSize);
                }
            }

            // FunctionPreview icons keep their aspect ratio and use a 47.31183-unit texture box
            // instead of 44.
            bool nativeFunctionPreview = root.name.StartsWith("MainButton_FunctionPreview", System.StringComparison.Ordinal);
            RectTransform iconBg = root.Find("iconBg") as RectTransform;
            RectTransform icon = root.Find("iconBg/icon") as RectTransform;
            if (iconBg != null)
            {
                if (nativeFunctionPreview)
                {
                    Image frame = iconBg.GetComponent<Image>();
                    if (frame != null)
                    {
                        frame.preserveAspect = true;
                    }
                }
                SetRenderedSize(iconBg, root, IconSize);
                SetWorldCenter(iconBg, expectedIconCenter);
            }
            if (icon != null)
            {
                if (nativeFunctionPreview)
                {
                    Image texture = icon.GetComponent<Image>();
                    if (texture != null)
                    {
                        texture.preserveAspect = true;
                    }
                    // Both fit modes become Unconstrained so the ContentSizeFitter does not
                    // overwrite the size set below.
                    ContentSizeFitter textureFitter = icon.GetComponent<ContentSizeFitter>();
                    if (textureFitter != null)
                    {
                        textureFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                        textureFitter.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
                    }
                }
                SetRenderedSize(icon, root, nativeFunctionPreview ? FunctionPreviewTextureBoxSize : IconSize);
                SetWorldCenter(icon, expectedIconCenter);
            }

            // The on/icon1 and on/icon2 sizes are fixed literals. Both are then moved together as
            // one group.
            RectTransform on1 = root.Find("on/icon1") as RectTransform;
            RectTransform on2 = root.Find("on/icon2") as RectTransform;
            if (on1 != null)
            {
                on1.sizeDelta = new Vector2(28.149254f, 28.149254f);
            }
            if (on2 != null)
            {
                on2.sizeDelta = new Vector2(17.850746f, 17.850746f);
            }

            // Runs for any icon that has both on-state images, not only the Auto button.
            CenterAutoActiveArt(on1, on2, expectedIconCenter);

            if (root.name.StartsWith("MainButton_Auto", System.StringComparison.Ordinal))
            {
                // The 14.5-unit drop is in the root's local space; TransformVector converts it to
                // a world offset that follows the root's scale and rotation.
                Vector3 labelCenter = expectedIconCenter + root.TransformVector(new Vector3(0f, -14.5f, 0f));
                foreach (RectTransform rect in descendants)
                {
                    if (string.Equals(rect.name, "HudIconLabel", System.StringComparison.Ordinal))
                    {
                        SetLocalSize(rect, IconSize, 15f);
                        SetWorldCenter(rect, labelCenter);
                    }
                }
            }

            SeparateChangeJobProgress(root);
            AlignAutoVerticallyWithMainSwitch(root);
        }

        private static void DisableGraphics(Transform branch)
        {
            if (branch == null)
            {
                return;
            }
            foreach (Graphic graphic in branch.GetComponentsInChildren<Graphic>(true))
            {
                graphic.enabled = false;
            }
        }

        /// <summary>
        /// For ChangeJob buttons, moves the progress badge (a direct child named bg holding txt)
        /// halfway toward sitting 2 units below the first HudIconLabel. It exits when any piece is
        /// missing.
        /// </summary>
        private static void SeparateChangeJobProgress(RectTransform root)
        {
            if (!root.name.StartsWith("MainButton_ChangeJob", System.StringComparison.Ordinal))
            {
                return;
            }

            // The first HudIconLabel found anywhere under the root is used as the art whose bottom
            // edge is measured.
            RectTransform art = null;
            foreach (RectTransform child in root.GetComponentsInChildren<RectTransform>(true))
            {
                if (string.Equals(child.name, "HudIconLabel", System.StringComparison.Ordinal))
                {
                    art = child;
                    break;
                }
            }

            // Only direct children are searched; the first one named bg that has a txt child
            // becomes the badge.
            RectTransform badge = null;
            RectTransform text = null;
            for (int index = 0; index < root.childCount; index++)
            {
                RectTransform child = root.GetChild(index) as RectTransform;
                Transform label = child == null ? null : child.Find("txt");
                if (child != null && string.Equals(child.name, "bg", System.StringComparison.Ordinal) && label != null)
                {
                    badge = child;
                    text = label as RectTransform;
                    break;
                }
            }
            if (art == null || badge == null || text == null)
            {
                return;
            }

            // The badge first returns to its authored y, so repeated calls measure from the same
            // start and do not keep shifting it.
            Vector2 position = badge.anchoredPosition;
            position.y = ChangeJobProgressAuthoredY;
            badge.anchoredPosition = position;

            // Both edges are measured in the root's local space from the world corners, so
            // rotation and scale are taken into account.
            Vector3[] corners = new Vector3[4];
            art.GetWorldCorners(corners);
            float artBottom = float.MaxValue;
            for (int index = 0; index < corners.Length; index++)
            {
                artBottom = Mathf.Min(artBottom, root.InverseTransformPoint(corners[index]).y);
            }
            text.GetWorldCorners(corners);
            float textTop = float.MinValue;
            for (int index = 0; index < corners.Length; index++)
            {
                textTop = Mathf.Max(textTop, root.InverseTransformPoint(corners[index]).y);
            }
            // Example: art bottom -10 and text top -5 give (-10 - 2 + 5) * 0.5 = -3.5, moving the
            // badge 3.5 units down.
            float shiftY = (artBottom - ChangeJobTextGap - textTop) * ChangeJobProgressShiftRatio;
            badge.position += root.TransformVector(new Vector3(0f, shiftY, 0f));
        }

        /// <summary>
        /// Moves both rects by the same world delta so the center of their combined bounding box
        /// lands on the target, keeping their offset from each other. It does nothing unless both
        /// exist.
        /// </summary>
        private static void CenterAutoActiveArt(RectTransform first, RectTransform second, Vector3 targetCenter)
        {
            if (first == null || second == null)
            {
                return;
            }

            Vector3[] corners = new Vector3[4];
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0f);
            Vector3 max = new Vector3(float.MinValue, float.MinValue, 0f);
            foreach (RectTransform candidate in new RectTransform[] { first, second })
            {
                candidate.GetWorldCorners(corners);
                foreach (Vector3 corner in corners)
                {
                    min = Vector3.Min(min, corner);
                    max = Vector3.Max(max, corner);
                }
            }

            // Only x and y of min and max were seeded from the corners, so the midpoint's z is
            // half the corners' summed z.
            Vector3 delta = targetCenter - ((min + max) * 0.5f);
            first.position += delta;
            second.position += delta;
        }

        /// <summary>
        /// Moves an Auto button within a TopRightPanel_Scene along that panel's up axis only,
        /// lining its icon center up with the switch's UI Container center. Outside that panel it
        /// does nothing.
        /// </summary>
        private static void AlignAutoVerticallyWithMainSwitch(RectTransform root)
        {
            if (!root.name.StartsWith("MainButton_Auto", System.StringComparison.Ordinal))
            {
                return;
            }

            // Walks up from the root itself until it reaches the top-right panel or runs out of
            // parents.
            Transform panel = root;
            while (panel != null && !string.Equals(panel.name, "TopRightPanel_Scene", System.StringComparison.Ordinal))
            {
                panel = panel.parent;
            }
            if (panel == null)
            {
                return;
            }

            RectTransform reference = panel.Find("content/right_module/switch/UI Container") as RectTransform;
            if (reference == null)
            {
                return;
            }

            Vector3 referenceCenter = reference.TransformPoint(new Vector3(reference.rect.center.x, reference.rect.center.y, 0f));
            Vector3 delta = referenceCenter - GetIconCenterWorld(root);
            // Projecting onto the panel's up axis drops any sideways part. Example: a delta of (5,
            // -8, 0) with up (0, 1, 0) moves the button by (0, -8, 0).
            Vector3 columnAxis = panel.up.normalized;
            root.position += columnAxis * Vector3.Dot(delta, columnAxis);
        }

        /// <summary>
        /// Only GoldInvasion and DragonInvasion buttons are affected; their art is enabled and made
        /// opaque only when an Image with a sprite is present.
        /// </summary>
        private static void RestoreEventArtIfRequired(RectTransform root, RectTransform art)
        {
            if (!root.name.StartsWith("MainButton_GoldInvasion", System.StringComparison.Ordinal)
                && !root.name.StartsWith("MainButton_DragonInvasion", System.StringComparison.Ordinal))
            {
                return;
            }

            Image image = art.GetComponent<Image>();
            if (image == null || image.sprite == null)
            {
                return;
            }
            image.enabled = true;
            Color color = image.color;
            color.a = 1f;
            image.color = color;
        }

        /// <summary>
        /// Local point at the rect's horizontal center, half an IconSize (22 units) below its top
        /// edge, returned in world space.
        /// </summary>
        private static Vector3 GetIconCenterWorld(RectTransform root)
        {
            return root.TransformPoint(new Vector3(root.rect.center.x, root.rect.yMax - (IconSize * 0.5f), 0f));
        }

        /// <summary>
        /// Shifts content in world space so the midpoint of its top edge meets the root's, whatever
        /// each rect's pivot or anchors are.
        /// </summary>
        private static void AlignTopCenter(RectTransform content, RectTransform root)
        {
            Vector3 targetTopCenter = root.TransformPoint(new Vector3(root.rect.center.x, root.rect.yMax, 0f));
            Vector3 currentTopCenter = content.TransformPoint(new Vector3(content.rect.center.x, content.rect.yMax, 0f));
            content.position += targetTopCenter - currentTopCenter;
        }

        /// <summary>
        /// Moves the rect by the world-space gap between its own rect center and the target.
        /// Because it reads the rect center, a pivot away from the middle does not offset the
        /// result.
        /// </summary>
        internal static void SetWorldCenter(RectTransform rect, Vector3 worldCenter)
        {
            Vector3 currentCenter = rect.TransformPoint(new Vector3(rect.rect.center.x, rect.rect.center.y, 0f));
            rect.position += worldCenter - currentCenter;
        }

        /// <summary>
        /// Sets the local size so the visual measures renderedSize in the icon root's scaled space,
        /// making up for any extra scale between the two.
        /// </summary>
        internal static void SetRenderedSize(RectTransform visual, RectTransform iconRoot, float renderedSize)
        {
            Vector3 parentScale = iconRoot.lossyScale;
            Vector3 currentScale = visual.lossyScale;
            // Ratio of the visual's world scale to the root's per axis; a near-zero root scale is
            // treated as ratio 1 to avoid dividing by zero.
            float currentX = Mathf.Abs(parentScale.x) > 0.0001f ? Mathf.Abs(currentScale.x / parentScale.x) : 1f;
            float currentY = Mathf.Abs(parentScale.y) > 0.0001f ? Mathf.Abs(currentScale.y / parentScale.y) : 1f;
            // Example: a visual scaled 0.5 relative to the root gets a local size of 88, so it
            // renders as 44. The ratio is floored at 0.0001.
            SetLocalSize(visual, renderedSize / Mathf.Max(currentX, 0.0001f), renderedSize / Mathf.Max(currentY, 0.0001f));
        }

        private static Vector3 WorldCenter(RectTransform rect)
        {
            return rect.TransformPoint(new Vector3(rect.rect.center.x, rect.rect.center.y, 0f));
        }

        /// <summary>
        /// SetSizeWithCurrentAnchors gives the requested width and height even for stretched
        /// anchors, by adjusting sizeDelta around the existing anchors.
        /// </summary>
        internal static void SetLocalSize(RectTransform rect, float width, float height)
        {
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }
    }
}
