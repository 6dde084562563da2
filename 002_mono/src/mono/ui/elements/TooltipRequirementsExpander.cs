/*
 * Watches up to three requirement text children of a tooltip ("level", "cree", "limit") and
 * detects when any of them no longer fits its original rect. Awake records each line's original
 * size and position, then builds or reuses a "+" button and a detail panel. Each LateUpdate builds
 * a signature from the screen size and each line's active flag and text, and runs RefreshState
 * only when that signature changes. RefreshState narrows overflowing lines to make room for the
 * button and places the button beside the last such line. Clicking the button toggles a side panel
 * listing every visible requirement in full.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace mono.ui.elements
{
    [DisallowMultipleComponent]
    public sealed class TooltipRequirementsExpander : MonoBehaviour
    {
        /// <summary>
        /// Children with these names are reused if they already exist, so repeated setup does not
        /// duplicate them.
        /// </summary>
        private const string ButtonName = "requirements_more";
        private const string DetailPanelName = "requirements_detail";
        private const float ButtonSize = 28f;
        /// <summary>
        /// 28 + 6 = 34 units are taken from an overflowing line's width to make room for the
        /// button.
        /// </summary>
        private const float ReservedWidth = ButtonSize + 6f;
        private const float DetailWidth = 286f;
        private const float DetailGap = 8f;

        /// <summary>
        /// fullSize and fullPosition are captured once in Awake. They are the unshrunk layout that
        /// every later measurement and restore uses, so changes made to a line's rect elsewhere
        /// after Awake are overwritten.
        /// </summary>
        private sealed class RequirementLine
        {
            public PText text;
            public RectTransform rect;
            public Vector2 fullSize;
            public Vector2 fullPosition;
        }

        private readonly List<RequirementLine> _lines = new List<RequirementLine>(3);
        private RectTransform _host;
        private RectTransform _buttonRect;
        private Button _button;
        private PText _buttonLabel;
        private RectTransform _detailRect;
        private PText _detailText;
        private Canvas _detailCanvas;
        private bool _expanded;
        /// <summary>
        /// Null never equals a built signature, so a null value forces the next LateUpdate to
        /// refresh.
        /// </summary>
        private string _lastSignature;

        private void Awake()
        {
            _host = transform as RectTransform;
            ResolveRequirementLines();
            CreateButton();
            CreateDetailPanel();
            SetExpanded(false);
        }

        private void OnEnable()
        {
            // Clearing the signature makes the first LateUpdate after re-enabling recompute the
            // layout, even if nothing changed while the component was disabled.
            _lastSignature = null;
            SetExpanded(false);
        }

        private void OnDisable()
        {
            // RefreshState may have narrowed lines, so their full rects are put back while the
            // component is off.
            RestoreLineWidths();
            SetExpanded(false);
        }

        private void OnDestroy()
        {
            if (_button != null)
                _button.onClick.RemoveListener(ToggleExpanded);
        }

        private void LateUpdate()
        {
            if (_host == null || _button == null || _detailRect == null)
                return;

            var signature = BuildSignature();
            // Skipping when nothing changed avoids running text generation every frame.
            if (signature == _lastSignature)
                return;

            _lastSignature = signature;
            RefreshState();
        }

        private void ResolveRequirementLines()
        {
            _lines.Clear();
            AddRequirementLine("level");
            AddRequirementLine("cree");
            AddRequirementLine("limit");
        }

        private void AddRequirementLine(string path)
        {
            // A missing child, or a child without both a PText and a RectTransform, is skipped
            // silently, so _lines can hold anywhere from zero to three entries.
            var child = transform.Find(path);
            if (child == null)
                return;

            var text = child.GetComponent<PText>();
            var rect = child as RectTransform;
            if (text == null || rect == null)
                return;

            _lines.Add(new RequirementLine
            {
                text = text,
                rect = rect,
                fullSize = rect.sizeDelta,
                fullPosition = rect.anchoredPosition,
            });
        }

        private void CreateButton()
        {
            var buttonTransform = transform.Find(ButtonName);
            GameObject buttonObject;
            if (buttonTransform != null)
            {
                buttonObject = buttonTransform.gameObject;
            }
            else
            {
                buttonObject = new GameObject(ButtonName,
                    typeof(RectTransform), typeof(CanvasRenderer), typeof(Image), typeof(Button));
                buttonObject.layer = gameObject.layer;
                buttonObject.transform.SetParent(transform, false);
            }

            _buttonRect = buttonObject.GetComponent<RectTransform>();
            // Center anchors and pivot mean the anchoredPosition set in PositionButton is the
            // button's center, offset from the host's center.
            _buttonRect.anchorMin = _buttonRect.anchorMax = new Vector2(0.5f, 0.5f);
            _buttonRect.pivot = new Vector2(0.5f, 0.5f);
            _buttonRect.sizeDelta = new Vector2(ButtonSize, ButtonSize);

            var image = buttonObject.GetComponent<Image>();
            image.color = new Color32(74, 36, 22, 245);
            image.raycastTarget = true;

            var outline = buttonObject.GetComponent<Outline>();
            if (outline == null)
                outline = buttonObject.AddComponent<Outline>();
            outline.effectColor = new Color32(184, 131, 62, 255);
            outline.effectDistance = new Vector2(1f, -1f);
            outline.useGraphicAlpha = true;

            _button = buttonObject.GetComponent<Button>();
            _button.targetGraphic = image;
            _button.transition = Selectable.Transition.ColorTint;
            var colors = _button.colors;
            colors.normalColor = Color.white;
            colors.highlightedColor = new Color32(255, 220, 138, 255);
            colors.pressedColor = new Color32(212, 154, 70, 255);
            colors.disabledColor = new Color32(112, 112, 112, 128);
            colors.colorMultiplier = 1f;
            _button.colors = colors;

            var navigation = _button.navigation;
            navigation.mode = Navigation.Mode.None;
            _button.navigation = navigation;
            // Removing the listener before adding it keeps a reused button from calling
            // ToggleExpanded twice per click.
            _button.onClick.RemoveListener(ToggleExpanded);
            _button.onClick.AddListener(ToggleExpanded);

            var labelTransform = buttonObject.transform.Find("txt");
            GameObject labelObject;
            if (labelTransform != null)
            {
                labelObject = labelTransform.gameObject;
            }
            else
            {
                labelObject = new GameObject("txt", typeof(RectTransform));
                labelObject.layer = gameObject.layer;
                labelObject.transform.SetParent(buttonObject.transform, false);
            }

            var labelRect = labelObject.GetComponent<RectTransform>();
            labelRect.anchorMin = Vector2.zero;
            labelRect.anchorMax = Vector2.one;
            labelRect.pivot = new Vector2(0.5f, 0.5f);
            labelRect.anchoredPosition = Vector2.zero;
            labelRect.sizeDelta = Vector2.zero;

            _buttonLabel = labelObject.GetComponent<PText>();
            if (_buttonLabel == null)
                _buttonLabel = labelObject.AddComponent<PText>();
            // The font comes from the first requirement line that has one, or from built-in Arial
            // if none does. This is why the lines must be resolved before the button is created.
            ConfigureText(_buttonLabel, FindReferenceFont(), 20, TextAnchor.MiddleCenter);
            _buttonLabel.fontStyle = FontStyle.Bold;
            _buttonLabel.color = new Color32(255, 211, 103, 255);
            _buttonLabel.text = "+";

            // The button stays hidden until RefreshState finds at least one overflowing line.
            buttonObject.SetActive(false);
        }

        private void CreateDetailPanel()
        {
            var panelTransform = transform.Find(DetailPanelName);
            GameObject panelObject;
            if (panelTransform != null)
            {
                panelObject = panelTransform.gameObject;
            }
            else
            {
                panelObject = new GameObject(DetailPanelName,
                    typeof(RectTransform), typeof(CanvasRenderer), typeof(Image), typeof(Canvas));
                panelObject.layer = gameObject.layer;
                panelObject.transform.SetParent(transform, false);
            }

            _detailRect = panelObject.GetComponent<RectTransform>();
            _detailRect.anchorMin = _detailRect.anchorMax = new Vector2(0.5f, 0.5f);
            _detailRect.pivot = new Vector2(0.5f, 0.5f);
            _detailRect.sizeDelta = new Vector2(DetailWidth, 80f);

            var image = panelObject.GetComponent<Image>();
            image.color = new Color32(32, 23, 19, 250);
            image.raycastTarget = false;

            var outline = panelObject.GetComponent<Outline>();
            if (outline == null)
                outline = panelObject.AddComponent<Outline>();
            outline.effectColor = new Color32(139, 102, 54, 255);
            outline.effectDistance = new Vector2(1.5f, -1.5f);
            outline.useGraphicAlpha = true;

            _detailCanvas = panelObject.GetComponent<Canvas>();
            // The panel's own Canvas with overrideSorting lets LayoutDetailPanel give it a
            // sortingOrder that draws it above the rest of the tooltip.
            _detailCanvas.overrideSorting = true;

            var textTransform = panelObject.transform.Find("txt");
            GameObject textObject;
            if (textTransform != null)
            {
                textObject = textTransform.gameObject;
            }
            else
            {
                textObject = new GameObject("txt", typeof(RectTransform));
                textObject.layer = gameObject.layer;
                textObject.transform.SetParent(panelObject.transform, false);
            }

            var textRect = textObject.GetComponent<RectTransform>();
            textRect.anchorMin = Vector2.zero;
            textRect.anchorMax = Vector2.one;
            textRect.pivot = new Vector2(0.5f, 0.5f);
            textRect.anchoredPosition = Vector2.zero;
            // With stretched anchors, a sizeDelta of (-24, -20) insets the text by 12 units on
            // each side and 10 at the top and bottom.
            textRect.sizeDelta = new Vector2(-24f, -20f);

            _detailText = textObject.GetComponent<PText>();
            if (_detailText == null)
                _detailText = textObject.AddComponent<PText>();
            ConfigureText(_detailText, FindReferenceFont(), 14, TextAnchor.UpperLeft);
            _detailText.color = new Color32(238, 234, 221, 255);
            _detailText.horizontalOverflow = HorizontalWrapMode.Wrap;
            // This overrides the Truncate setting from ConfigureText, so long text is never cut
            // off. The panel height is then fitted to preferredHeight in LayoutDetailPanel.
            _detailText.verticalOverflow = VerticalWrapMode.Overflow;
            _detailText.supportRichText = true;
        }

        private void ConfigureText(PText text, Font font, int fontSize, TextAnchor alignment)
        {
            text.font = font;
            text.fontSize = fontSize;
            text.fontStyle = FontStyle.Normal;
            text.alignment = alignment;
            text.alignByGeometry = true;
            text.horizontalOverflow = HorizontalWrapMode.Wrap;
            text.verticalOverflow = VerticalWrapMode.Truncate;
            text.resizeTextForBestFit = false;
            text.lineSpacing = 1f;
            text.supportRichText = true;
            text.raycastTarget = false;
            text.multiLang = false;
            text.langKey = string.Empty;
        }

        private Font FindReferenceFont()
        {
            for (int i = 0; i < _lines.Count; i++)
            {
                if (_lines[i].text != null && _lines[i].text.font != null)
                    return _lines[i].text.font;
            }
            return Resources.GetBuiltinResource<Font>("Arial.ttf");
        }

        private string BuildSignature()
        {
            var builder = new StringBuilder(256);
            // For example, a 1920x1080 screen with an active first line and an inactive second
            // line gives "1920x1080|1:Lv 30|0:Lv 10". Resizing the screen, toggling a line or
            // changing its text all change the signature.
            builder.Append(Screen.width).Append('x').Append(Screen.height);
            for (int i = 0; i < _lines.Count; i++)
            {
                var line = _lines[i];
                builder.Append('|')
                    .Append(line.text != null && line.text.gameObject.activeInHierarchy ? '1' : '0')
                    .Append(':')
                    .Append(line.text != null ? line.text.text : string.Empty);
            }
            return builder.ToString();
        }

        private void RefreshState()
        {
            var overflowing = new List<RequirementLine>(3);
            RequirementLine target = null;
            // ReserveButtonSpace runs for every line, so lines that no longer overflow go back to
            // full size. target ends up as the last overflowing line in the order level, cree,
            // limit.
            for (int i = 0; i < _lines.Count; i++)
            {
                var line = _lines[i];
                var overflow = IsOverflowing(line);
                ReserveButtonSpace(line, overflow);
                if (!overflow)
                    continue;

                overflowing.Add(line);
                target = line;
            }

            var hasOverflow = overflowing.Count > 0;
            _button.gameObject.SetActive(hasOverflow);
            // With no overflow, the button is hidden and the panel is collapsed.
            if (!hasOverflow)
            {
                SetExpanded(false);
                return;
            }

            PositionButton(target);
            UpdateDetailText();
            // A closed panel is not laid out here; ToggleExpanded lays it out when it is opened.
            if (_expanded)
                LayoutDetailPanel();
        }

        private bool IsOverflowing(RequirementLine line)
        {
            // Missing, inactive or blank lines never count as overflowing.
            if (line.text == null || line.rect == null || !line.text.gameObject.activeInHierarchy ||
                string.IsNullOrWhiteSpace(line.text.text))
                return false;

            var text = line.text.text;
            // A trailing "..." marks a requirement that did not fit; treat it as overflow.
            if (text.TrimEnd().EndsWith("..."))
                return true;

            if (line.text.font == null)
                return false;

            // Text is measured against the original width, not the possibly narrowed current rect,
            // with a 10000-unit height so wrapping is never limited vertically.
            var generationSettings = line.text.GetGenerationSettings(new Vector2(line.fullSize.x, 10000f));
            generationSettings.horizontalOverflow = HorizontalWrapMode.Wrap;
            generationSettings.verticalOverflow = VerticalWrapMode.Overflow;
            var wrappedHeight = line.text.cachedTextGeneratorForLayout.GetPreferredHeight(text, generationSettings);
            // Generator sizes are in pixels, so dividing by pixelsPerUnit converts them to rect
            // units. The 0.0001 floor prevents division by zero.
            var pixelsPerUnit = Mathf.Max(0.0001f, line.text.pixelsPerUnit);
            if (wrappedHeight / pixelsPerUnit > line.fullSize.y + 0.5f)
                return true;

            generationSettings.horizontalOverflow = HorizontalWrapMode.Overflow;
            // The second test compares the single-line width with the total width of the lines
            // that fit. For example, fontSize 20 and lineSpacing 1 give a line height of 20. A
            // 200x44 rect then holds 2 lines, or 400 units, and a preferred width of 420
            // overflows.
            var preferredWidth = line.text.cachedTextGeneratorForLayout.GetPreferredWidth(text, generationSettings) / pixelsPerUnit;
            var lineHeight = Mathf.Max(1f, line.text.fontSize * line.text.lineSpacing);
            var maxLines = Mathf.Max(1, Mathf.FloorToInt(line.fullSize.y / lineHeight));
            return preferredWidth > line.fullSize.x * maxLines;
        }

        private void ReserveButtonSpace(RequirementLine line, bool reserve)
        {
            if (line.rect == null)
                return;

            var size = line.fullSize;
            var position = line.fullPosition;
            if (reserve)
            {
                // The left edge stays fixed for any pivot. For example, width 200 with pivot 0.5
                // becomes 166 and moves 17 left, so the left edge stays at x-100. The 40-unit
                // floor can break this for very narrow lines.
                size.x = Mathf.Max(40f, size.x - ReservedWidth);
                position.x -= ReservedWidth * line.rect.pivot.x;
            }

            line.rect.sizeDelta = size;
            line.rect.anchoredPosition = position;
        }

        private void RestoreLineWidths()
        {
            for (int i = 0; i < _lines.Count; i++)
            {
                var line = _lines[i];
                if (line.rect == null)
                    continue;
                line.rect.sizeDelta = line.fullSize;
                line.rect.anchoredPosition = line.fullPosition;
            }
        }

        private void PositionButton(RequirementLine line)
        {
            if (line == null || line.rect == null)
                return;

            // Keep the same vertical center as the overflowing requirement text.
            var rightEdge = line.fullPosition.x + line.fullSize.x * (1f - line.rect.pivot.x);
            _buttonRect.anchoredPosition = new Vector2(rightEdge - ButtonSize * 0.5f, line.fullPosition.y);
        }

        private void ToggleExpanded()
        {
            SetExpanded(!_expanded);
            // The text and layout are refreshed on opening because RefreshState lays out the panel
            // only while it is already expanded.
            if (_expanded)
            {
                UpdateDetailText();
                LayoutDetailPanel();
            }
        }

        private void SetExpanded(bool expanded)
        {
            _expanded = expanded;
            if (_detailRect != null)
                _detailRect.gameObject.SetActive(expanded);
            if (_buttonLabel != null)
                _buttonLabel.text = "+";
        }

        private void UpdateDetailText()
        {
            if (_detailText == null)
                return;

            var builder = new StringBuilder(256);
            // Every visible, non-blank requirement is listed, not just the overflowing ones, one
            // per line.
            for (int i = 0; i < _lines.Count; i++)
            {
                var line = _lines[i];
                if (line.text == null || !line.text.gameObject.activeInHierarchy ||
                    string.IsNullOrWhiteSpace(line.text.text))
                    continue;

                if (builder.Length > 0)
                    builder.Append('\n');
                builder.Append(RemoveLegacyEllipsis(line.text.text.Trim()));
            }
            _detailText.text = builder.ToString();
        }

        private static string RemoveLegacyEllipsis(string value)
        {
            // Trailing ellipses are removed repeatedly, with the space before each trimmed. For
            // example, "Lv 30 ... ..." becomes "Lv 30".
            while (value.EndsWith("..."))
                value = value.Substring(0, value.Length - 3).TrimEnd();
            return value;
        }

        private void LayoutDetailPanel()
        {
            if (_detailText == null || _detailRect == null || _host == null)
                return;

            var tooltipCanvas = GetComponentInParent<Canvas>();
            var rootCanvas = tooltipCanvas != null ? tooltipCanvas.rootCanvas : null;
            // The panel sorts 50 above the root canvas's order, or at 50 when no root canvas is
            // found.
            _detailCanvas.sortingOrder = (rootCanvas != null ? rootCanvas.sortingOrder : 0) + 50;
            // The canvases are forced to update so preferredHeight reflects the text just set by
            // UpdateDetailText. The 20 added matches the text's vertical inset, and the height is
            // never below 56.
            Canvas.ForceUpdateCanvases();
            var preferredHeight = Mathf.Max(56f, _detailText.preferredHeight + 20f);
            _detailRect.sizeDelta = new Vector2(DetailWidth, preferredHeight);

            // Expand toward the horizontal half of the screen that the tooltip is not on.
            var camera = rootCanvas != null && rootCanvas.renderMode != RenderMode.ScreenSpaceOverlay ?
                rootCanvas.worldCamera : null;
            // Unity's screen conversion expects a null camera for ScreenSpaceOverlay canvases,
            // which is why the camera is left null in that case.
            var hostCenter = RectTransformUtility.WorldToScreenPoint(camera, _host.position);
            var direction = hostCenter.x > Screen.width * 0.5f ? -1f : 1f;
            // For example, a 300-wide host gives 150 + 143 + 8 = 301, so the panel sits 8 units
            // clear of the host's edge.
            var distance = _host.rect.width * 0.5f + DetailWidth * 0.5f + DetailGap;
            _detailRect.anchoredPosition = new Vector2(direction * distance, 0f);
        }
    }
}
