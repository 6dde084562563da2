/*
 * Draws a number, or a raw string, as a row of sprite glyphs on a UI canvas. Each glyph cell is a
 * column that shows a window onto a vertical strip made by stacking the sprites of supportChars in
 * order. Property setters record what changed (style, size or data) in _invalidCache and mark the
 * graphic dirty. When the mesh is built, draw_now works through those flags in order: it rebuilds
 * the font and columns, then the column positions, then each column's scroll offset taken from the
 * formatted text. Each column clips nearby glyphs into a fading top margin, a solid middle band
 * and a fading bottom margin. In play mode, setting value either redraws at once, steps the number
 * toward the target, or scrolls the columns to their target glyphs in a coroutine.
 */
namespace pure.ui
{
    using pure.lua;
    using pure.utils;
    using pure.utils.mathTools;
    using pure.utils.task;
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Sprites;
    using UnityEngine.UI;
    using XLua;

    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class NumberField_Dll : MaskableGraphic, ILayoutElement, IUIElement, IValueField<int>, IValueField<long>, IValueField<Color>, IValueField<LuaStruct<long, long>>, IValueField<string>
    {
        /// <summary>
        /// Rewound, replayed and sampled on every play-mode change of value that gets past the
        /// equality check.
        /// </summary>
        [SerializeField] private Animation _animation;
        [SerializeField] private SpriteCollection_Dll _asset;
        /// <summary>
        /// The order of these characters is the order of the sprite strip, so a glyph's scroll
        /// offset is its index times the row height. Every character that can be formatted or
        /// prefixed must be listed here, including the current culture's group separator when
        /// useSeperator is on. Each character must also exist in the asset, or building the font
        /// throws.
        /// </summary>
        [SerializeField] private string _supportChars = "0123456789,";
        [SerializeField] private string _prefix = string.Empty;
        /// <summary>
        /// Number of columns created. Only the first _numFigure characters of longer text are
        /// drawn: with 3 figures, "12,345" shows "12,".
        /// </summary>
        [SerializeField] private int _numFigure = 15;
        /// <summary>
        /// The number being displayed. During a CharByChar tween it holds the intermediate value; a
        /// Roll sets it to the target before the columns start moving.
        /// </summary>
        [SerializeField] private long _value;
        [SerializeField] private TextAlignment _alignment = TextAlignment.Left;
        [SerializeField] private float _letterSpace;
        [SerializeField] private string _format = string.Empty;
        [SerializeField] private Vector2 _margin = Vector2.zero;
        [SerializeField] private bool _useSeperator = true;
        /// <summary>
        /// Length in seconds of the CharByChar tween from the old value to the new one.
        /// </summary>
        public float charUpdataDuration = 0.5f;
        /// <summary>
        /// Strip units moved per hundredth of a second, before each column's random multiplier. The
        /// sign sets the roll direction; 0 makes every column snap to its target on the first
        /// frame.
        /// </summary>
        public float rollSpeed = 10f;
        /// <summary>
        /// A multiplier is drawn from this range for each column, then clamped to 0.2..1 whatever
        /// the range is.
        /// </summary>
        public Vector2 rollSpeedMultipleRange = new Vector2(0.2f, 1f);
        [LuaCallCSharp]
        public enum NumberChangeMode
        {
            Sudden,
            CharByChar,
            Roll
        }
        public NumberChangeMode changeMode;

        /// <summary>
        /// Length of the text last laid out, which can exceed the column count; renderCount caps it
        /// at _numFigure.
        /// </summary>
        int _renderCount = 3;

        public string supportChars
        {
            get { return _supportChars; }
            set
            {
                if (_supportChars != value)
                {
                    _supportChars = value;
                    // A Style change makes draw_now rebuild the font when the character count or
                    // asset differs, recreate the columns, and then redo the layout and data.
                    invalidate(InvalidateType.Style, true);
                }
            }
        }

        public Animation anim { get { return _animation; } set { _animation = value; } }

        public string prefix
        {
            get { return _prefix; }
            set
            {
                if (_prefix != value)
                {
                    _prefix = value;
                    invalidate(InvalidateType.Style, true);
                }
            }
        }

        public SpriteCollection_Dll asset
        {
            get
            {
                return _asset;
            }
            set
            {
                if (_asset != value)
                {
                    _asset = value;
                    // A new asset can bring a different texture and alpha-split texture, so the
                    // material must be refreshed as well as the mesh.
                    SetMaterialDirty();
                    invalidate(InvalidateType.Style, true);
                }
            }
        }

        public int numFigures
        {
            get { return _numFigure; }
            set
            {
                // At least one column is always kept.
                if (value < 1)
                    value = 1;

                if (_numFigure != value)
                {
                    _numFigure = value;
                    invalidate(InvalidateType.Style, true);
                }
            }
        }

        public long value
        {
            get { return _value; }

            set
            {
                // Negative numbers are shown as 0. The equality test compares with the displayed
                // _value, not with _targetValue.
                if (value < 0) value = 0;
                if (_value == value) return;

                // Outside play mode no coroutine runs, so the value is stored and redrawn at once
                // whatever changeMode is.
                if (!Application.isPlaying)
                {
                    _value = value;
                    invalidate(InvalidateType.Data, true);
                    return;
                }

                switch (changeMode)
                {
                    case NumberChangeMode.Sudden:
                        _value = value;
                        _targetValue = value;
                        invalidate(InvalidateType.Data, true);
                        break;
                    // For a String valueType, start_tween_character and start_roll return at once,
                    // so only _targetValue changes here.
                    case NumberChangeMode.CharByChar:
                        _targetValue = value;
                        start_tween_character();
                        break;
                    case NumberChangeMode.Roll:
                        _targetValue = value;
                        start_roll();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // The attached Animation restarts from its first frame and is sampled so the first
                // pose shows this frame.
                if (anim)
                {
                    anim.Rewind();
                    anim.Play(PlayMode.StopAll);
                    anim.Sample();
                }
            }
        }

        public TextAlignment alignment
        {
            get { return _alignment; }
            set
            {
                if (_alignment != value)
                {
                    _alignment = value;
                    invalidate(InvalidateType.Size, true);
                }
            }
        }

        public float letterSpace
        {
            get { return _letterSpace; }
            set
            {
                if (!_letterSpace.Equals(value))
                {
                    _letterSpace = value;
                    invalidate(InvalidateType.Size, true);
                }
            }
        }

        public string format
        {
            get { return _format; }
            set
            {
                if (_format != value)
                {
                    _format = value;
                    invalidate(InvalidateType.Size, true);
                }
            }
        }

        public Vector2 margin
        {
            get { return _margin; }
            set
            {
                if (_margin != value)
                {
                    _margin = value;
                    invalidate(InvalidateType.Size, true);
                }
            }
        }

        public bool useSeperator
        {
            get { return _useSeperator; }
            set
            {
                if (_useSeperator != value)
                {
                    _useSeperator = value;
                    invalidate(InvalidateType.Data, true);
                }
            }
        }

        public override Texture mainTexture
        {
            get
            {
                // Without an asset texture, drawing falls back to the plain white texture.
                if (!_asset || !_asset.mainTexture)
                    return Graphic.s_WhiteTexture;
                return _asset.mainTexture;
            }
        }

        Texture2D alphaTexture
        {
            get
            {
                // The first sprite's alpha-split texture stands for the whole asset, as all glyphs
                // are drawn with one texture.
                if (!_asset || _asset.sprites.Length == 0 || !_asset.sprites[0].sprite) return null;
                return _asset.sprites[0].sprite.associatedAlphaSplitTexture;
            }
        }

        public override Material material
        {
            get
            {
                if (m_Material != null)
                    return m_Material;

                if (!alphaTexture)
                    return defaultMaterial;

                // When no material is assigned and the sprites carry a split alpha texture,
                // ImageCore's ETC1 graphic material is used so the alpha texture set in
                // UpdateMaterial is sampled.
                return ImageCore.defaultETC1GraphicMaterial;
            }
            set { base.material = value; }
        }
        public float pixelsPerUnit
        {
            get
            {
                float spritePixelsPerUnit = 100f;
                if (canvas)
                    spritePixelsPerUnit = canvas.referencePixelsPerUnit;

                // With referencePixelsPerUnit 100 this gives 1; with 200 it gives 0.5.
                return 100f / spritePixelsPerUnit;
            }
        }

        [SerializeField] private ValueType _valueType = ValueType.Number;

        public ValueType valueType
        {
            get { return _valueType; }
            set
            {
                if (_valueType != value)
                {
                    _valueType = value;
                    invalidate(InvalidateType.Data, true);
                }
            }
        }

        #region Method

        protected NumberField_Dll()
        {
            // With legacy generation off, the Graphic builds its mesh through
            // OnPopulateMesh(VertexHelper).
            useLegacyMeshGeneration = false;
        }

        protected override void OnEnable()
        {
            // Queues every kind of rebuild so the first mesh after enabling computes font, layout
            // and data.
            invalidate(InvalidateType.All, true);
            base.OnEnable();
        }

        public override void SetVerticesDirty()
        {
            useLegacyMeshGeneration = false;
            base.SetVerticesDirty();
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            // Without an asset no glyph quads are added here.
            if (_asset)
            {
                draw_now();
                toFill.Clear();

                // Only the first renderCount columns are drawn; the rest keep their layout but are
                // skipped.
                int rendercount = renderCount;

                for (int idx = 0; idx < rendercount; idx++)
                    _columns[idx].FillMesh(toFill, color);
            }
        }

        protected override void UpdateMaterial()
        {
            base.UpdateMaterial();

            if (!IsActive())
                return;

            var alpha = alphaTexture;
            // Sends the split alpha texture, or null, to the renderer every time the material is
            // updated.
            canvasRenderer.SetAlphaTexture(alpha ? alpha : null);
        }

        /// <summary>
        /// Applies pending flags in dependency order: a style rebuild forces layout and data, and a
        /// layout forces data, because new columns have no position and no scroll offset. The cache
        /// is cleared only after all three steps.
        /// </summary>
        void draw_now()
        {
            if (!_asset)
            {
                throw new Exception("No Asset Assign");
            }
            if (_invalidCache.Contains(InvalidateType.Style))
            {
                draw_style();
                _invalidCache.Add(InvalidateType.Data);
                _invalidCache.Add(InvalidateType.Size);
            }
            if (_invalidCache.Contains(InvalidateType.Size))
            {
                draw_layout();
                _invalidCache.Add(InvalidateType.Data);
            }
            if (_invalidCache.Contains(InvalidateType.Data))
            {
                draw_data();
            }
            _invalidCache.Clear();
        }

        number_font _font;
        long _targetValue;
        column[] _columns;
        InvalidateCache _invalidCache;

        /// <summary>
        /// Reuses the font unless it reports dirty, but always recreates the columns, which drops
        /// any roll in progress.
        /// </summary>
        void draw_style()
        {
            if ((_font == null || _font.dirty()))
                _font = new number_font(this);

            _columns = new column[_numFigure];
            for (int idx = 0; idx < _numFigure; idx++)
                _columns[idx] = new column(_font, idx);
        }

        /// <summary>
        /// Computes the uniform glyph scale from the field height minus both margins, the x of the
        /// first column from the alignment, and a pivot offset that moves mesh coordinates to start
        /// at the rect's lower-left corner. Example: a 200x60 rect, margins (10,10) and a font
        /// height of 40 give a scale of 1. Three cells 30 wide with letterSpace 2 need 94, so
        /// Center starts at 53. A pivot of (0.5,0.5) gives an offset of (-100,-30).
        /// </summary>
        static void calc_position(NumberField_Dll field, out float startx, out float scale, out Rect rect, out Vector2 pivot)
        {
            number_font font = field._font;
            rect = field.rectTransform.rect;

            startx = 0;
            scale = (rect.height - field._margin.x - field._margin.y) / (float)font.fontHeight;
            int chars_count = field.renderCount;
            float textDynamicSize = chars_count * font.size.x * scale + (chars_count - 1) * field._letterSpace;
            switch (field._alignment)
            {
                case TextAlignment.Left:
                    startx = 0;
                    break;
                case TextAlignment.Center:
                    startx = (rect.width - textDynamicSize) * 0.5f;
                    break;
                case TextAlignment.Right:
                    startx = (rect.width - textDynamicSize);
                    break;
            }
            pivot = field.rectTransform.pivot;
            pivot.x *= rect.width * -1f;
            pivot.y *= rect.height * -1f;
        }

        static void calc_position(NumberField_Dll field, out float startx, out float scale, out Rect r)
        {
            Vector2 _;
            calc_position(field, out startx, out scale, out r, out _);
        }

        /// <summary>
        /// Places every column, not only the drawn ones, and hands each the field height, margins
        /// and pivot offset it needs to clip and position its quads in FillMesh.
        /// </summary>
        void draw_layout()
        {
            float x;
            float scale;
            Rect rect;
            Vector2 pivot;

            calc_position(this, out x, out scale, out rect, out pivot);

            float cellx = _font.size.x;

            for (int idx=0; idx < _columns.Length; idx++)
            {
                column col = _columns[idx];
                // letterSpace is added unscaled after each scaled cell width.
                col.x = x + col.index * (cellx * scale + _letterSpace);
                col.fieldH = rect.height;
                col.marginUp = _margin.x;
                col.marginDown = _margin.y;
                col.pivotOffset = pivot;
            }
        }

        /// <summary>
        /// The number of columns drawn: the text length capped by the column count.
        /// </summary>
        int renderCount { get { return Math.Min(_renderCount, _numFigure); } }

        [SerializeField]
        private string _rawtext;

        /// <summary>
        /// String mode returns the raw text unchanged. Number mode tries the custom format and, if
        /// string.Format throws, falls through to the default formatting.
        /// </summary>
        string get_string_value()
        {
            if (_valueType == ValueType.String)
                return _rawtext;

            if (!string.IsNullOrEmpty(_format))
            {
                try { return string.Format(_format, value); }
                catch { }
            }
            // "##,###" inserts the culture's group separator, and for 0 it yields an empty string,
            // so nothing is drawn.
            return _useSeperator ? _value.ToString("##,###") : _value.ToString();
        }

        void draw_data()
        {
            string valstr = get_string_value();

            if (!string.IsNullOrEmpty(_prefix))
                valstr = _prefix + valstr;

            if (string.IsNullOrEmpty(valstr)) valstr = "";

            //change overflow render count
            if (valstr.Length != _renderCount)
            {
                // A new text length changes the width used by the alignment, so the column x
                // positions are recomputed.
                _renderCount = valstr.Length;
                draw_data_layout();
            }

            int rendercount = renderCount;

            float rowheight = _font.fontHeight;

            for (int idx = 0; idx < rendercount; idx++)
            {
                // A character missing from supportChars gives index -1 and y = -rowheight.
                // FillMesh wraps that to the strip's last glyph: with 11 rows of 40, y = -40 wraps
                // to 400, which is row 10.
                string str = valstr.Substring(idx, 1);
                int charIdx = _supportChars.IndexOf(str, StringComparison.Ordinal);
                _columns[idx].y = charIdx * rowheight;
            }
        }

        void draw_data_layout()
        {
            float x;
            float scale;
            Rect rect;
            calc_position(this, out x, out scale, out rect);

            float cellx = _font.size.x * scale;
            for (int idx = 0; idx < _columns.Length; idx++)
            {
                column col = _columns[idx];
                col.x = x + col.index * (cellx + _letterSpace);
            }
        }

        /// <summary>
        /// Stops any running tween or roll before starting, so only one coroutine ever drives the
        /// columns.
        /// </summary>
        void start_tween_character()
        {
            if (_valueType != ValueType.Number) return;
            stop_process();
            _process = StartCoroutine(tween_process());
        }

        /// <summary>
        /// Interpolates linearly from the value shown at the start to the target, redrawing only
        /// when the whole number changes. Example: from 100 to 200 over 0.5 s, after 0.2 s the
        /// progress is 0.4 and 140 is shown. The exact target is written after the loop.
        /// </summary>
        IEnumerator tween_process()
        {
            float timestamp = Time.time;
            long startVal = _value,
                endVal = _targetValue;

            float duration = charUpdataDuration;
            while (true)
            {
                yield return null;

                float passTime = Time.time - timestamp;
                float progress = passTime / duration;
                if (progress >= 1)
                    break;
                long newval = startVal + (long)((endVal - startVal) * (double)progress);
                if (newval != _value)
                {
                    _value = newval;
                    invalidate(InvalidateType.Data, true);
                }
            }
            _value = endVal;
            invalidate(InvalidateType.Data, true);
            _process = null;
        }

        /// <summary>
        /// The running tween or roll coroutine, or null when neither runs.
        /// </summary>
        Coroutine _process;

        void stop_process()
        {
            if (_process != null)
            {
                StopCoroutine(_process);
                _process = null;
            }
        }

        /// <summary>
        /// Gives each drawn column a target scroll offset past whole strip lengths, a tweening flag
        /// and a random speed. It then stores the target as _value and starts roll_process. The
        /// text is formatted here without _format or _prefix.
        /// </summary>
        void start_roll()
        {
            if (_valueType != ValueType.Number) return;
            stop_process();

            string valstr = _useSeperator ? _targetValue.ToString("##,###") : _targetValue.ToString();

            if (valstr.Length != _renderCount)
            {
                _renderCount = valstr.Length;
                draw_data_layout();
            }

            // The local rowHeight is the height of the whole strip, and fontHeight is the height
            // of a single row.
            float rowHeight = _font.size.y;
            float fontHeight = _font.fontHeight;

            int rendercount = renderCount;
            float passHeight = Math.Sign(rollSpeed) * 2f;
            for (int idx = 0; idx < rendercount; idx++)
            {
                string str = valstr.Substring(idx, 1);
                int charIdx = _supportChars.IndexOf(str, StringComparison.Ordinal);
                column col = _columns[idx];
                // The target is the glyph's row, placed in the strip that starts at or after the
                // current offset, plus two more strips in the roll direction. Example: 11 rows of
                // 40 make a 440 strip; with y = 120 and target index 7, the result is 280 + (2 +
                // 1) * 440 = 1600.
                col.targetY = charIdx * fontHeight + (passHeight + Mathf.Ceil(col.y / rowHeight)) * rowHeight;
                col.tweening = true;

                float multiple = Mathf.Lerp(rollSpeedMultipleRange.x, rollSpeedMultipleRange.y, UnityEngine.Random.value);
                multiple = Math.Min(1, Math.Max(0.2f, multiple));
                col.velocity = multiple * rollSpeed;
            }
            // _value becomes the target immediately, so readers see the final number while the
            // columns are still rolling.
            _value = _targetValue;
            _process = StartCoroutine(roll_process());
        }

        /// <summary>
        /// Each frame, moves every rolling column by velocity times elapsed hundredths of a second.
        /// Example: velocity 5 and a 0.016 s frame move a column by 8. The loop ends when no column
        /// is still rolling.
        /// </summary>
        IEnumerator roll_process()
        {
            if (_valueType != ValueType.Number) yield break;
            float prev = Time.time;
            int dir = Math.Sign(rollSpeed);
            while (true)
            {
                yield return null;

                float now = Time.time;
                float tempo = (now - prev) * 100;
                prev = now;

                bool all_done = true;
                for (int idx = 0, rendercount=renderCount; idx < rendercount; idx++)
                {
                    column col = _columns[idx];
                    if (!col.tweening) continue;
                    col.y += col.velocity * tempo;
                    // A column stops once the direction left to its target no longer matches the
                    // roll direction, whether it lands exactly or overshoots, and it then snaps to
                    // the target.
                    if (dir != Math.Sign(col.targetY - col.y))
                    {
                        col.y = col.targetY;
                        col.tweening = false;
                    }
                    else
                        all_done = false;
                }
                // Only the mesh is dirtied. A Data invalidation would make draw_data reset each y
                // to its glyph row and cancel the visible scroll.
                SetVerticesDirty();
                if (all_done) break;
            }
            _process = null;
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            invalidate(InvalidateType.Size, true);
        }

        /// <summary>
        /// Records the flag even while inactive, so OnEnable or the next mesh build applies it. If
        /// a layout rebuild is already running, the layout mark is postponed one frame through a
        /// coroutine instead of being issued during that pass.
        /// </summary>
        void invalidate(InvalidateType property, bool setDirtyNow)
        {
            _invalidCache.Add(property);
            if (IsActive() && setDirtyNow)
            {
                SetVerticesDirty();
                if (!CanvasUpdateRegistry.IsRebuildingLayout()) LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
                else StartCoroutine(DelayedSetDirty(rectTransform));
            }
        }

        static IEnumerator DelayedSetDirty(RectTransform rect)
        {
            yield return null;
            LayoutRebuilder.MarkLayoutForRebuild(rect);
        }

        /// <summary>
        /// StopAllCoroutines also ends pending DelayedSetDirty calls. An interrupted tween keeps
        /// its intermediate _value, and an interrupted roll leaves columns between glyphs until the
        /// next data redraw.
        /// </summary>
        void stop_corountine()
        {
            _process = null;
            StopAllCoroutines();
        }

        protected override void OnDisable()
        {
            stop_corountine();
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            stop_corountine();
            base.OnDestroy();
        }

        void IValueField<int>.SetValue(int val)
        {
            value = val;
        }

        void IValueField<Color>.SetValue(Color val)
        {
            color = val;
        }

        void set_rawstr(string val)
        {
            if (_rawtext == val) return;
            _rawtext = val;
            invalidate(InvalidateType.Data, true);
        }

        void IValueField<string>.SetValue(string val)
        {
            if (_valueType == ValueType.String)
            {
                set_rawstr(val);
                return;
            }

            long n;
            // Text that does not parse as a long sets the value to 0.
            if (!long.TryParse(val, out n)) n = 0;
            value = n;
        }

        /// <summary>
        /// value0 becomes the starting display without a redraw, then value1 goes through the
        /// setter, so CharByChar or Roll animates from value0 to value1.
        /// </summary>
        void IValueField<LuaStruct<long, long>>.SetValue(LuaStruct<long, long> val)
        {
            _value = val.value0;
            value = val.value1;
        }

        /// <summary>
        /// Returns the displayed value and the last target that was set.
        /// </summary>
        LuaStruct<long, long> IValueField<LuaStruct<long, long>>.GetValue()
        {
            return new LuaStruct<long, long>()
            {
                value0 = _value,
                value1 = _targetValue
            };
        }

        /// <summary>
        /// Returns the numeric value even when valueType is String.
        /// </summary>
        string IValueField<string>.GetValue()
        {
            return _value.ToString();
        }

        Color IValueField<Color>.GetValue()
        {
            return color;
        }

        int IValueField<int>.GetValue()
        {
            return (int)_value;
        }

        void IValueField<long>.SetValue(long val)
        {
            value = val;
        }

        long IValueField<long>.GetValue()
        {
            return _value;
        }

        public enum ValueType
        {
            Number,
            String
        }

        Vector2 _preferSize;

        #endregion

        #region const data

        /// <summary>
        /// Scratch buffers shared by every column and every instance. set_verts, set_uv and the
        /// color assignments fill them immediately before each add_quad.
        /// </summary>
        static readonly Vector3[] h_vertices = VectorMath.verts;

        static readonly Vector2[] h_uv = VectorMath.uvs;

        static readonly Color[] h_color = new Color[4];

        #endregion

        #region class

        /// <summary>
        /// A single glyph cell. y is its scroll offset into the stacked strip in unscaled units; x
        /// and the margins are in field units set by the layout steps.
        /// </summary>
        class column
        {
            public readonly int index;
            public float x;
            public float y;
            public float fieldH;
            public float marginUp;
            public float marginDown;
            public Vector2 pivotOffset;
            float _top;
            float _bottom;
            float _scale;
            Color _color;
            readonly char_info[] _chars;
            readonly Vector2 _size;
            readonly float _rowHeight;
            public bool tweening;
            public float targetY;
            public float velocity;

            static Color alplaColor = new Color(1f, 1f, 1f, 0f);

            public column(number_font font, int idx)
            {
                _chars = font.chars;
                _rowHeight = font.fontHeight;
                _size = font.size;
                index = idx;
            }

            void calc_x(char_info area, out float l, out float r)
            {
                // Centres a narrower glyph in the widest cell, then insets it by the sprite's left
                // and right padding.
                float offset = (_size.x - area.size.x) * _scale * 0.5f;
                float width = area.size.x * _scale;
                l = x + offset + area.padding.x;
                r = x + offset - area.padding.z + width;
            }

            /// <summary>
            /// Draws the glyph rows around offset y, from one row above the one at y downward until
            /// a row falls fully below the field. Example: fieldH 60, margins 10/10 and rows of 40
            /// give scale 1, _top 50 and _bottom 10. With y = 80, row 1 spans 50..90 and is clipped
            /// to the top band. Row 2 fills 10..50, and row 3 spans -30..10 and shows in the bottom
            /// band.
            /// </summary>
            public void FillMesh(VertexHelper toFill, Color color)
            {
                _scale = (fieldH - marginUp - marginDown) / _rowHeight;
                _color = color;
                _top = fieldH - marginUp;
                _bottom = marginDown;

                float fullheight = _size.y;

                // A positive modulo, so negative or multi-strip offsets map into 0..strip height.
                float row_y = y - Mathf.Floor(y / fullheight) * fullheight;
                int row_idx = (int)(row_y / _rowHeight) - 1;
                int total_row_count = _chars.Length;
                int deadEnd = 0;
                // The counter caps the loop at about a thousand rows whatever the offset and sizes
                // are.
                while (deadEnd <= 1001)
                {
                    deadEnd++;
                    // Wrapping the row index by the glyph count and the offset by the strip height
                    // keeps positions continuous, provided every glyph is exactly one row high.
                    if (row_idx >= total_row_count)
                    {
                        row_idx -= total_row_count;
                        row_y -= fullheight;
                    }
                    if (row_idx < 0)
                    {
                        row_idx += total_row_count;
                        row_y += fullheight;
                    }

                    // The lower edge of this row in unscaled field units; the bottom margin is
                    // divided by the scale because the fill methods multiply by it again.
                    float screenCharY = row_y - row_idx * _rowHeight + (_bottom / _scale);
                    if (screenCharY + _rowHeight <= 0)
                        break;
                    char_info info = _chars[row_idx];
                    fill_data(toFill, info, screenCharY);
                    row_idx++;
                }

            }

            void fill_data(VertexHelper toFill, char_info info, float celly)
            {
                fill_top(toFill, info, celly);
                fill_middle(toFill, info, celly);
                fill_bottom(toFill, info, celly);
            }

            /// <summary>
            /// Draws the part of a row inside the top margin band, between _top and fieldH. Vertex
            /// colors fade from opaque at the band's lower edge to transparent at the field's top.
            /// In these fill methods t is the row's lower edge and b its upper edge.
            /// </summary>
            void fill_top(VertexHelper toFill, char_info info, float celly)
            {
                if (marginUp <= 0) return;
                float t = (celly + info.padding.y) * _scale;
                float b = (celly + _rowHeight - info.padding.w) * _scale;

                if (t > fieldH || b < _top) return;

                Vector4 uv = info.uv;
                float uvheight = uv.w - uv.y;
                float charheight = (_rowHeight - info.padding.y - info.padding.w) * _scale;

                if (b > fieldH)
                {
                    // UVs are trimmed by the same fraction as the glyph height cut off: if 10 of a
                    // 40-unit glyph rise above fieldH, a quarter of the UV height is removed from
                    // the top.
                    uv.w -= ((b - fieldH) / charheight) * uvheight;
                }
                if (t < _top)
                {
                    uv.y += ((_top - t) / charheight) * uvheight;
                }
                set_uv(uv);

                b = Mathf.Min(fieldH, b);
                t = Mathf.Max(_top, t);

                float l;
                float r;
                calc_x(info, out l, out r);

                set_verts(l, r, b, t);

                h_color[0] = h_color[1] = Color.white;
                h_color[2] = h_color[3] = alplaColor;

                add_quad(toFill, _color, pivotOffset);
            }

            /// <summary>
            /// Draws the part of a row inside the band between _bottom and _top at full opacity,
            /// trimming UVs for any part that crosses either edge.
            /// </summary>
            void fill_middle(VertexHelper toFill, char_info info, float celly)
            {
                float t = (celly + info.padding.y) * _scale;
                float b = (celly + _rowHeight - info.padding.w) * _scale;

                if (t > _top || b < _bottom) return;

                Vector4 uv = info.uv;
                float uvheight = uv.w - uv.y;
                float charheight = (_rowHeight - info.padding.y - info.padding.w) * _scale;

                if (b > _top)
                {
                    uv.w -= ((b - _top) / charheight) * uvheight;
                }
                if (t < _bottom)
                {
                    uv.y += ((_bottom - t) / charheight) * uvheight;
                }
                set_uv(uv);

                b = Mathf.Min(_top, b);
                t = Mathf.Max(t, _bottom);

                float l;
                float r;
                calc_x(info, out l, out r);

                set_verts(l, r, b, t);

                h_color[0] = h_color[1] = h_color[2] = h_color[3] = Color.white;

                add_quad(toFill, _color, pivotOffset);
            }

            /// <summary>
            /// Draws the part of a row inside the bottom margin band, between 0 and _bottom, fading
            /// from opaque at the band's top to transparent at the field's bottom edge.
            /// </summary>
            void fill_bottom(VertexHelper toFill, char_info area, float celly)
            {
                if (marginDown <= 0) return;
                float b = (celly + _rowHeight - area.padding.w) * _scale;
                float t = (celly + area.padding.y) * _scale;

                if (t > _bottom || b < 0) return;
                float charheight = (_rowHeight - area.padding.y - area.padding.w) * _scale;

                Vector4 uv = area.uv;
                float uvheight = uv.w - uv.y;
                if (b > _bottom)
                {
                    uv.w -= ((b - _bottom) / charheight) * uvheight;
                }
                if (t < 0)
                {
                    // t is negative here, so subtracting raises the lower UV by the fraction cut
                    // below zero.
                    uv.y -= (t / charheight) * uvheight;
                }
                set_uv(uv);

                b = Math.Min(_bottom, b);
                t = Math.Max(0, t);

                float l;
                float r;
                calc_x(area, out l, out r);

                set_verts(l, r, b, t);

                h_color[0] = h_color[1] = alplaColor;
                h_color[2] = h_color[3] = Color.white;

                add_quad(toFill, _color, pivotOffset);
            }

            /// <summary>
            /// Shifts the scratch vertices by the pivot in place, so set_verts must refill them
            /// before every quad. Each vertex color is the field color times the fade color.
            /// </summary>
            static void add_quad(VertexHelper toFill, Color fieldColor, Vector2 pivot)
            {
                int startIndex = toFill.currentVertCount;

                for (int idx = 0; idx < 4; idx++)
                {
                    h_vertices[idx].x += pivot.x;
                    h_vertices[idx].y += pivot.y;
                    toFill.AddVert(h_vertices[idx], fieldColor * h_color[idx], h_uv[idx]);
                }

                toFill.AddTriangle(startIndex, startIndex + 2, startIndex + 1);
                toFill.AddTriangle(startIndex, startIndex + 3, startIndex + 2);
            }

            /// <summary>
            /// Vertices 0 and 1 take the value passed as b and vertices 2 and 3 the value passed as
            /// t. With the fill methods' arguments, that puts 0 and 1 at the lower edge.
            /// </summary>
            static void set_verts(float l, float r, float t, float b)
            {
                h_vertices[0] = new Vector3(l, b);
                h_vertices[1] = new Vector3(r, b);
                h_vertices[2] = new Vector3(r, t);
                h_vertices[3] = new Vector3(l, t);
            }

            /// <summary>
            /// Maps the outer UV rectangle to the same corner order as set_verts.
            /// </summary>
            static void set_uv(Vector4 uv)
            {
                h_uv[0] = new Vector2(uv.x, uv.y);
                h_uv[1] = new Vector2(uv.z, uv.y);
                h_uv[2] = new Vector2(uv.z, uv.w);
                h_uv[3] = new Vector2(uv.x, uv.w);
            }
        }

        /// <summary>
        /// Builds glyph data from supportChars and the asset: size is the widest sprite by the
        /// summed heights of all sprites, which is the strip height. fontHeight is the height of
        /// the last sprite, which is used as the row height. An empty supportChars leaves all of
        /// these at zero.
        /// </summary>
        class number_font
        {
            readonly SpriteCollection_Dll _asset;
            readonly Vector2 _size;
            readonly float _rowHeight;
            readonly NumberField_Dll _field;
            public char_info[] chars { get; private set; }

            public Vector2 size { get { return _size; } }

            public float fontHeight { get { return _rowHeight; } }

            public number_font(NumberField_Dll field)
            {
                _field = field;
                _asset = field._asset;

                Vector2 wh = Vector2.zero;
                float char_height = 0;
                string supportchar = field._supportChars;
                chars = new char_info[supportchar.Length];
                for (int idx = 0; idx < chars.Length; idx++)
                {
                    string c = supportchar.Substring(idx, 1);

                    SpriteInfo info;

                    if (!_asset.TryGetInfo(c, out info))
                    {
                        // Every supported character must be present in the asset and have a
                        // sprite, or construction throws.
                        throw new ArgumentException(c + " not support by the Asset " + _asset.name);
                    }

                    Sprite sprite = info.sprite;

                    if (!sprite) throw new ArgumentException(string.Format("{0} {1} sprite lost", _asset, idx));

                    char_info charinfo = new char_info();
                    Rect r = sprite.rect;
                    charinfo.size = r.size;
                    charinfo.uv = DataUtility.GetOuterUV(sprite);
                    charinfo.padding = DataUtility.GetPadding(sprite);
                    chars[idx] = charinfo;

                    if (wh.x < charinfo.size.x)
                        wh.x = charinfo.size.x;

                    wh.y += charinfo.size.y;
                    char_height = charinfo.size.y;
                }

                _size = wh;
                _rowHeight = char_height;
            }

            /// <summary>
            /// Always true outside play mode or after the field is destroyed. Otherwise only the
            /// character count and the asset reference are compared.
            /// </summary>
            public bool dirty()
            {
                if (!Application.isPlaying) return true;
                if (!_field) return true;
                var supportchar = _field._supportChars;
                int chars_count = !string.IsNullOrEmpty(supportchar) ? supportchar.Length : 0;
                return (chars.Length != chars_count) || _field.asset != _asset;
            }
        }

        struct char_info
        {
            public Vector4 uv;
            public Vector2 size;
            public Vector4 padding;
        }

        #endregion


        /// <summary>
        /// Builds the style first if it is pending, without clearing the flag, so the font exists
        /// before it is measured. The preferred width covers the formatted value, capped at
        /// numFigure characters, and is scaled to fit the field height.
        /// </summary>
        public void CalculateLayoutInputHorizontal()
        {
            if (_invalidCache.Contains(InvalidateType.Style))
            {
                draw_style();
            }
            float fontheight = _font.fontHeight;
            Vector2 fontsize = _font.size;

            Rect selfrect = rectTransform.rect;
            float scale = (selfrect.height - _margin.x - _margin.y) / fontheight;

            string text = get_string_value();
            int chars_count = Mathf.Min(_numFigure, text.Length);

            float p_x = (fontsize.x * chars_count + _letterSpace * Math.Max(0, chars_count - 1)) * scale;
            // The preferred height uses the height of one unscaled row, not the full strip height.
            float p_y = fontheight;
            _preferSize.x = p_x;
            _preferSize.y = p_y + _margin.x + _margin.y;
        }

        public void CalculateLayoutInputVertical()
        {
        }

        public float minWidth { get { return 0; } }
        public float preferredWidth { get { return _preferSize.x; } }
        /// <summary>
        /// -1 leaves flexible sizing unset for the layout system.
        /// </summary>
        public float flexibleWidth { get { return -1; } }
        public float minHeight { get { return 0; } }
        public float preferredHeight { get { return _preferSize.y; } }
        public float flexibleHeight { get { return -1; } }
        public int layoutPriority { get { return 0; } }

        /// <summary>
        /// The IUIElement members forward to the component's own name and transform.
        /// </summary>
        string IUIElement.name
        {
            get
            {
                return base.name;
            }
        }

        Transform IUIElement.transform
        {
            get
            {
                return base.transform;
            }
        }
    }
}
