/*
 * Recomputes the size and position of a tooltip's header and body rows every frame, after scripts
 * with a lower execution order. It expects a fixed hierarchy: this object is the content, its
 * parent is the prop and the prop's parent is the root. ResolveReferences finds the children by
 * fixed paths on each call and returns false when required pieces are missing, which stops layout.
 * RefreshLayout sizes the header by whether the career row is active, stacks the visible text rows
 * and bag button downward with a running cursor, and derives the content, prop and root sizes from
 * where the cursor ends. Placement goes through SetTopCenter, which anchors to the parent's top
 * center, so negative y values move an element down.
 */
using pure.ui;
using UnityEngine;
using UnityEngine.UI;

namespace mono.ui.elements
{
    [DisallowMultipleComponent]
    [DefaultExecutionOrder(1000)]
    public sealed class ConsumableTooltipCompactLayout : MonoBehaviour
    {
        /// <summary>
        /// The header is 112 tall when no career row is shown; with a career row it is at least
        /// 144.
        /// </summary>
        public const float CompactHeaderHeight = 112f;
        public const float MinimumRestrictedHeaderHeight = 144f;
        public const float CompactIconSize = 100f;

        /// <summary>
        /// Width shared by content, prop and the 3D image; 346 is both the minimum prop height and
        /// the fixed 3D image height.
        /// </summary>
        private const float ContentWidth = 348f;
        private const float Canvas3DHostHeight = 346f;
        private const float PropBottomPadding = 15f;
        private const float BodyTopGap = 8f;
        private const float RowGap = 9f;
        private const float BottomPadding = 12f;

        /// <summary>
        /// Each call to ResolveReferences finds these again, except _content, which is kept once
        /// found.
        /// </summary>
        private RectTransform _content;
        private RectTransform _prop;
        private RectTransform _root;
        private RectTransform _canvas3DImage;
        private RectTransform _source;
        private RectTransform _color;
        private RectTransform _header;
        private RectTransform _icon;
        private RectTransform _name;
        private RectTransform _groupName;
        private RectTransform _level;
        private RectTransform _career;
        private RectTransform _look;
        private RectTransform _description;
        private RectTransform _sell;
        private RectTransform _effectDescription;
        private RectTransform _bagButton;

        private void Awake()
        {
            ResolveReferences();
            RefreshLayout();
        }

        private void OnEnable()
        {
            ResolveReferences();
            RefreshLayout();
        }

        /// <summary>
        /// Runs layout every frame so text or visibility changes made earlier in the frame are
        /// picked up.
        /// </summary>
        private void LateUpdate()
        {
            RefreshLayout();
        }

        public void RefreshLayout()
        {
            // Leaves everything untouched when the hierarchy is incomplete.
            if (!ResolveReferences())
            {
                return;
            }

            var careerVisible = IsVisible(_career);
            // Career text height is clamped to 40..72; a preferred height of 55.2 rounds up to 56.
            var careerHeight = careerVisible
                ? PreferredTextHeight(_career, 40f, 72f)
                : 0f;
            // With career shown, the header is max(144, 88 + careerHeight + 8): a career height of
            // 56 gives 152, and 40 gives 144.
            var headerHeight = careerVisible
                ? Mathf.Max(
                    MinimumRestrictedHeaderHeight,
                    88f + careerHeight + BodyTopGap)
                : CompactHeaderHeight;

            ConfigureHeader(headerHeight, careerHeight, careerVisible);

            // The cursor starts 8 below the header, and each placed row moves it down by its
            // height plus 9.
            var cursor = headerHeight + BodyTopGap;
            PlaceTextRow(_description, ref cursor, 18f, 84f);
            PlaceTextRow(_sell, ref cursor, 20f, 40f);
            PlaceTextRow(_effectDescription, ref cursor, 18f, 90f);
            PlaceButton(_bagButton, ref cursor);

            // Example: no career gives a header of 112 and a cursor of 120; a 40-tall description
            // moves it to 169 and a 20-tall sell row to 198; with no effect row or button, the
            // content height is ceil(198 + 12) = 210.
            var contentHeight = Mathf.Ceil(cursor + BottomPadding);
            SetSize(_content, ContentWidth, contentHeight);

            var sourceHeight = IsVisible(_source)
                ? _source.rect.height
                : 0f;
            // The prop must cover the content plus 15, or the source panel if that is taller:
            // content 210 gives 225.
            var propHeight = Mathf.Max(
                contentHeight + PropBottomPadding,
                sourceHeight);
            // The prop's sizeDelta never drops below 346 so the 3D surface fits, but the root
            // below uses the unclamped propHeight (225 in the example).
            SetSize(_prop, ContentWidth, Mathf.Max(propHeight, Canvas3DHostHeight));
            ConfigureCanvas3DRenderSurface();

            // Keeps the source's x but puts its top edge at the root's top.
            if (_source != null)
            {
                SetTopCenter(
                    _source,
                    _source.anchoredPosition.x,
                    _source.rect.height);
            }

            // The root widens to 586 when the source panel is active, otherwise it matches the
            // content width.
            var rootWidth = IsVisible(_source)
                ? 586f
                : ContentWidth;
            SetSize(_root, rootWidth, propHeight);
        }

        /// <summary>
        /// Returns true only when content, prop, root, header, color, icon, name, groupname and
        /// level are all found; source, image3d, des, sell, effectDesc, bag_btn, career and look
        /// may be absent, and later steps skip them.
        /// </summary>
        private bool ResolveReferences()
        {
            if (_content == null)
            {
                _content = transform as RectTransform;
            }

            if (_content == null)
            {
                return false;
            }

            // Prop and root are read again on each call, so a change of parent is picked up.
            _prop = _content.parent as RectTransform;
            _root = _prop != null
                ? _prop.parent as RectTransform
                : null;
            if (_prop == null || _root == null)
            {
                return false;
            }

            _source = FindRect(_root, "source");
            _canvas3DImage = FindRect(_prop, "image3d");
            _color = FindRect(_content, "color");
            _header = FindRect(_content, "base");
            _description = FindRect(_content, "des");
            _sell = FindRect(_content, "sell");
            _effectDescription = FindRect(_content, "effectDesc");
            _bagButton = FindRect(_content, "bag_btn");
            if (_header == null || _color == null)
            {
                return false;
            }

            _icon = FindRect(_header, "icon");
            _name = FindRect(_header, "name");
            _groupName = FindRect(_header, "groupname");
            _level = FindRect(_header, "level");
            _career = FindRect(_header, "career");
            _look = FindRect(_header, "look");
            return _icon != null
                && _name != null
                && _groupName != null
                && _level != null;
        }

        private void ConfigureHeader(
            float headerHeight,
            float careerHeight,
            bool hasCareerRestriction)
        {
            // Color and header both span headerHeight from the content's top, so the background
            // grows with the career row.
            SetTopCenter(_color, 0f, headerHeight);
            SetTopCenter(_header, 0f, headerHeight);

            SetTopCenter(_name, 45f, -18f, 210f, 32f);
            SetTopCenter(_groupName, 52f, -45f, 200f, 20f);
            SetTopCenter(_level, 52f, -68f, 210f, 22f);

            if (_career != null)
            {
                // Career is laid out at least 40 tall, centered so that its top sits 88 below the
                // header top, under the level row.
                var careerLayoutHeight = Mathf.Max(40f, careerHeight);
                SetTopCenter(
                    _career,
                    52f,
                    -(88f + careerLayoutHeight * 0.5f),
                    210f,
                    careerLayoutHeight);
                _career.gameObject.SetActive(hasCareerRestriction);
            }

            if (_look != null)
            {
                // Pins look to the header's top-right corner, 17 left and 14 down.
                _look.anchorMin = _look.anchorMax = Vector2.one;
                _look.pivot = new Vector2(0.5f, 0.5f);
                _look.anchoredPosition = new Vector2(-17f, -14f);
            }
        }

        private void ConfigureCanvas3DRenderSurface()
        {
            if (_canvas3DImage == null)
            {
                return;
            }

            // Pins the 3D image to the prop's top-left at a fixed 348 x 346, whatever the prop
            // height.
            _canvas3DImage.anchorMin = _canvas3DImage.anchorMax =
                new Vector2(0f, 1f);
            _canvas3DImage.pivot = new Vector2(0f, 1f);
            _canvas3DImage.anchoredPosition = Vector2.zero;
            _canvas3DImage.sizeDelta = new Vector2(
                ContentWidth,
                Canvas3DHostHeight);
        }

        /// <summary>
        /// Skips missing or inactive rows without moving the cursor; otherwise places a row 310
        /// wide whose top sits at the cursor.
        /// </summary>
        private static void PlaceTextRow(
            RectTransform row,
            ref float cursor,
            float minimumHeight,
            float maximumHeight)
        {
            if (!IsVisible(row))
            {
                return;
            }

            var height = PreferredTextHeight(
                row,
                minimumHeight,
                maximumHeight);
            // Example: cursor 120 and height 40 give y = -140, so the row spans 120..160 below the
            // top.
            SetTopCenter(row, 0f, -(cursor + height * 0.5f), 310f, height);
            cursor += height + RowGap;
        }

        private static void PlaceButton(
            RectTransform button,
            ref float cursor)
        {
            if (!IsVisible(button))
            {
                return;
            }

            // Keeps the button's current width and makes its height at least 34.
            var height = Mathf.Max(
                34f,
                button.rect.height);
            SetTopCenter(
                button,
                0f,
                -(cursor + height * 0.5f),
                button.rect.width,
                height);
            cursor += height + RowGap;
        }

        /// <summary>
        /// Uses the Text's preferred height, or the rect's current height when there is no Text,
        /// rounded up and clamped; a null rect gives the minimum.
        /// </summary>
        private static float PreferredTextHeight(
            RectTransform rect,
            float minimumHeight,
            float maximumHeight)
        {
            if (rect == null)
            {
                return minimumHeight;
            }

            var text = rect.GetComponent<Text>();
            var preferredHeight = text != null
                ? text.preferredHeight
                : rect.rect.height;
            return Mathf.Clamp(
                Mathf.Ceil(preferredHeight),
                minimumHeight,
                maximumHeight);
        }

        private static bool IsVisible(RectTransform rect)
        {
            // Uses activeSelf, so a row still counts as visible even when an ancestor is inactive.
            return rect != null && rect.gameObject.activeSelf;
        }

        private static RectTransform FindRect(
            Transform parent,
            string path)
        {
            // Returns null when the parent is missing, the path is not found, or the child is not
            // a RectTransform.
            return parent != null
                ? parent.Find(path) as RectTransform
                : null;
        }

        private static void SetTopCenter(
            RectTransform rect,
            float x,
            float height)
        {
            // Keeps the current width and puts the top edge at the parent's top by centering at
            // -height/2.
            SetTopCenter(rect, x, -height * 0.5f, rect.rect.width, height);
        }

        private static void SetTopCenter(
            RectTransform rect,
            float x,
            float y,
            float width,
            float height)
        {
            if (rect == null)
            {
                return;
            }

            // With both anchors at the parent's top center, anchoredPosition is measured from that
            // point and sizeDelta equals the size.
            rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 1f);
            rect.pivot = new Vector2(0.5f, 0.5f);
            rect.anchoredPosition = new Vector2(x, y);
            rect.sizeDelta = new Vector2(width, height);
        }

        private static void SetSize(
            RectTransform rect,
            float width,
            float height)
        {
            if (rect != null)
            {
                rect.sizeDelta = new Vector2(width, height);
            }
        }
    }
}
