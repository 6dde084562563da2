/*
 * Grows a title Text to a two-line height when its text wraps, and shows a header strip behind it.
 * Every LateUpdate calls Refresh, which looks up the "title", "bg" and strip children while they
 * are unset. It then returns early unless the text, the title's rect size or the dirty flag has
 * changed. Otherwise UsesMultipleLines lays the text out at the title's width, and the title
 * height is set to 44 or 30. When the title wraps, EnsureExpandedHeader creates or re-anchors the
 * strip and ApplyBackgroundTexture paints the top rows of the bg sprite onto it. The strip is
 * visible only while the title wraps, and it is hidden on disable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace mono.ui.elements
{
    [DisallowMultipleComponent]
    public sealed class ActivityReminderTitleBackground : MonoBehaviour
    {
        /// <summary>
        /// Title height when the text fits on one line; ExpandedHeaderHeight (44) is used when it
        /// wraps, and it is also the strip's height and the measuring height.
        /// </summary>
        private const float SingleLineTitleHeight = 30f;
        private const float ExpandedHeaderHeight = 44f;
        /// <summary>
        /// This name is used both to find an existing strip child and to name a created one, so a
        /// strip that is already in the hierarchy is reused rather than duplicated.
        /// </summary>
        private const string ExpandedHeaderName = "title_two_line_bg";
        /// <summary>
        /// Number of rows, counted down from the top edge of the bg sprite, that are stretched over
        /// the strip; this is clamped to the sprite's height.
        /// </summary>
        private const float SourceHeaderHeight = 22f;

        private Text _title;
        private Image _panelBackground;
        private RawImage _expandedHeader;
        /// <summary>
        /// Starts true so the first Refresh does the layout even if the cached text and size happen
        /// to match.
        /// </summary>
        private bool _dirty = true;
        private string _lastTitle;
        private Vector2 _lastTitleSize;

        private void OnEnable()
        {
            CacheReferences();
            // Forced because OnDisable hid the strip. Without this, an unchanged text and size
            // would make Refresh skip, and the strip would stay hidden for a wrapped title.
            _dirty = true;
            Refresh();
        }

        private void OnDisable()
        {
            if (_expandedHeader != null)
            {
                _expandedHeader.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Unity calls this when this RectTransform's size changes; the work is deferred to the
        /// next LateUpdate.
        /// </summary>
        private void OnRectTransformDimensionsChange()
        {
            _dirty = true;
        }

        private void LateUpdate()
        {
            Refresh();
        }

        /// <summary>
        /// Each lookup runs only while its field is null, and searches direct children by name. A
        /// missing title makes Refresh do nothing; a missing bg gives the fallback tint; a missing
        /// strip is created when it is first needed.
        /// </summary>
        private void CacheReferences()
        {
            if (_title == null)
            {
                var titleTransform = transform.Find("title");
                _title = titleTransform == null ? null : titleTransform.GetComponent<Text>();
            }

            if (_panelBackground == null)
            {
                var backgroundTransform = transform.Find("bg");
                _panelBackground = backgroundTransform == null ? null : backgroundTransform.GetComponent<Image>();
            }

            if (_expandedHeader == null)
            {
                var headerTransform = transform.Find(ExpandedHeaderName);
                _expandedHeader = headerTransform == null ? null : headerTransform.GetComponent<RawImage>();
            }
        }

        private void Refresh()
        {
            CacheReferences();
            if (_title == null)
            {
                return;
            }

            // A null text is treated as empty, so it caches and measures as a single line.
            var value = _title.text ?? string.Empty;
            var titleSize = _title.rectTransform.rect.size;
            if (!_dirty && value == _lastTitle && titleSize == _lastTitleSize)
            {
                return;
            }

            _dirty = false;
            _lastTitle = value;

            var expanded = UsesMultipleLines(value, titleSize);
            SetTitleHeight(expanded ? ExpandedHeaderHeight : SingleLineTitleHeight);
            // The size is re-read after the height change. Caching the size from before the change
            // would mismatch on the next frame and trigger a second refresh.
            _lastTitleSize = _title.rectTransform.rect.size;

            // The strip is built only when it is needed; with single-line text an existing strip
            // is just deactivated below.
            if (expanded)
            {
                EnsureExpandedHeader();
                ApplyBackgroundTexture();
            }

            if (_expandedHeader != null)
            {
                _expandedHeader.gameObject.SetActive(expanded);
            }
        }

        /// <summary>
        /// Returns false for empty text or a zero-width title. Otherwise it lays the text out with
        /// the Text's own settings at the title's width, with vertical overflow allowed so extra
        /// lines are counted rather than clipped. For example, wrapped text needing 320 px on a 200
        /// px wide title gives 2 lines, so the result is true.
        /// </summary>
        private bool UsesMultipleLines(string value, Vector2 titleSize)
        {
            if (string.IsNullOrEmpty(value) || titleSize.x <= 0f)
            {
                return false;
            }

            // This generator is kept separately from the one used for drawing, so populating it
            // does not alter the displayed mesh.
            var generator = _title.cachedTextGeneratorForLayout;
            var settings = _title.GetGenerationSettings(titleSize);
            settings.verticalOverflow = VerticalWrapMode.Overflow;
            settings.generationExtents = new Vector2(titleSize.x, ExpandedHeaderHeight);
            generator.Populate(value, settings);
            return generator.lineCount > 1;
        }

        /// <summary>
        /// Skips the write when the height already matches within 0.01, so an unchanged height
        /// causes no RectTransform change.
        /// </summary>
        private void SetTitleHeight(float height)
        {
            var rectTransform = _title.rectTransform;
            var size = rectTransform.sizeDelta;
            if (Mathf.Abs(size.y - height) <= 0.01f)
            {
                return;
            }

            size.y = height;
            rectTransform.sizeDelta = size;
        }

        /// <summary>
        /// The new object takes this object's layer, and is parented without keeping its world
        /// position so that it uses local layout. raycastTarget is off so the strip does not catch
        /// clicks. PositionExpandedHeader runs on every call, so an existing strip is re-anchored
        /// as well.
        /// </summary>
        private void EnsureExpandedHeader()
        {
            if (_expandedHeader != null)
            {
                PositionExpandedHeader();
                return;
            }

            var gameObject = new GameObject(
                ExpandedHeaderName,
                typeof(RectTransform),
                typeof(CanvasRenderer),
                typeof(RawImage));
            gameObject.layer = base.gameObject.layer;
            gameObject.GetComponent<RectTransform>().SetParent(transform, false);
            _expandedHeader = gameObject.GetComponent<RawImage>();
            _expandedHeader.raycastTarget = false;
            PositionExpandedHeader();
        }

        private void PositionExpandedHeader()
        {
            var rectTransform = _expandedHeader.rectTransform;
            // Stretches the strip across the full width at the top edge; a sizeDelta.x of 0 with
            // stretched anchors matches the parent's width.
            rectTransform.anchorMin = new Vector2(0f, 1f);
            rectTransform.anchorMax = new Vector2(1f, 1f);
            rectTransform.pivot = new Vector2(0.5f, 1f);
            rectTransform.anchoredPosition = Vector2.zero;
            rectTransform.sizeDelta = new Vector2(0f, ExpandedHeaderHeight);
            rectTransform.localScale = Vector3.one;
            rectTransform.localRotation = Quaternion.identity;
            // Taking the title's sibling index (less one when the strip already sits earlier) moves
            // the strip just before it, so it draws behind the text.
            var titleIndex = _title.transform.GetSiblingIndex();
            // Example: with the title at index 3 and the strip at 5, the strip moves to 3 and the
            // title becomes 4. With the strip at 1, removing it shifts the title to 2, so the
            // strip is set to 2.
            rectTransform.SetSiblingIndex(rectTransform.GetSiblingIndex() < titleIndex ? titleIndex - 1 : titleIndex);
        }

        private void ApplyBackgroundTexture()
        {
            var sprite = _panelBackground == null ? null : _panelBackground.sprite;
            // With no usable bg sprite, a white texture with a fixed tint fills the strip.
            if (sprite == null || sprite.texture == null)
            {
                _expandedHeader.texture = Texture2D.whiteTexture;
                _expandedHeader.uvRect = new Rect(0f, 0f, 1f, 1f);
                _expandedHeader.color = new Color(0.28f, 0.035f, 0.02f, 0.96f);
                return;
            }

            var texture = sprite.texture;
            var textureRect = sprite.textureRect;
            // Example: a 512×512 atlas with a sprite rect at x 100, y 200, size 300×80 gives
            // uvRect (0.195, 258/512≈0.504, 0.586, 22/512≈0.043). This is the sprite's top 22 rows
            // at its full width. A sprite only 15 rows high is used whole.
            var sourceHeight = Mathf.Min(SourceHeaderHeight, textureRect.height);
            _expandedHeader.texture = texture;
            _expandedHeader.uvRect = new Rect(
                textureRect.xMin / texture.width,
                (textureRect.yMax - sourceHeight) / texture.height,
                textureRect.width / texture.width,
                sourceHeight / texture.height);
            // The bg Image's colour is copied so the strip's tint matches the panel.
            _expandedHeader.color = _panelBackground.color;
        }
    }
}
