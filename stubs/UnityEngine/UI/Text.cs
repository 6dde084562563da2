// Stand-in for the Unity engine: UI Text and its text generator. There is no font rasteriser: the generator lays text
// out with a fixed advance (half the font size, a whole font size for wide CJK characters) and a line height of
// fontSize * lineSpacing, wrapping words where the settings ask for it; Text draws a quad per laid character.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public bool alignByGeometry;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }

    public sealed class TextGenerator
    {
        private static readonly Regex s_Tags = new Regex(@"</?(b|i|size|color|material|quad)(=[^>]*)?>");
        private readonly List<float> m_LineWidths = new List<float>();
        // each character's box, laid from the top left (y down), as Text draws its quads
        internal readonly List<Rect> m_Quads = new List<Rect>();
        public int lineCount => m_LineWidths.Count;
        public int characterCount { get; private set; }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            Layout(str, settings, true);
            return true;
        }
        // in pixels: the widest line without wrapping
        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            Layout(str, settings, false);
            float w = 0; foreach (var l in m_LineWidths) w = Mathf.Max(w, l);
            return w * Scale(settings);
        }
        // in pixels: the lines after wrapping to the settings' width
        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            Layout(str, settings, true);
            return lineCount * settings.fontSize * (settings.lineSpacing > 0 ? settings.lineSpacing : 1f) * Scale(settings);
        }
        private static float Scale(TextGenerationSettings s) => s.scaleFactor > 0 ? s.scaleFactor : 1f;
        private static float Advance(char c, int fontSize) => (c >= 0x2E80 && c <= 0xFFEF ? 1f : 0.5f) * fontSize;

        private void Layout(string str, TextGenerationSettings settings, bool wrap)
        {
            m_LineWidths.Clear();
            m_Quads.Clear();
            str ??= "";
            // Tags are only stripped here. In Unity, b, i, size and color change a glyph's style,
            // size and colour, but this stub lays out and draws all text plain, at fontSize and in
            // the Text's colour.
            if (settings.richText) str = s_Tags.Replace(str, "");
            characterCount = str.Length;
            float h = settings.fontSize * (settings.lineSpacing > 0 ? settings.lineSpacing : 1f);
            // Best fit, font style, vertical overflow and alignByGeometry are never read. Text is
            // never resized between resizeTextMinSize and resizeTextMaxSize, and lines past the
            // box's height stay under VerticalWrapMode.Truncate, which in Unity drops them.
            float max = wrap && settings.horizontalOverflow == HorizontalWrapMode.Wrap && settings.generationExtents.x > 0 ? settings.generationExtents.x : float.MaxValue;
            foreach (var para in str.Split('\n'))
            {
                float line = 0, word = 0;
                int wordStart = 0;
                for (int i = 0; i < para.Length; i++)
                {
                    float a = Advance(para[i], settings.fontSize);
                    if (para[i] == ' ') { m_Quads.Add(new Rect(line + word, m_LineWidths.Count * h, a, h)); line += word + a; word = 0; wordStart = i + 1; continue; }
                    if (line + word + a > max && line + word > 0)
                    {
                        // break before the word if it fits on a line alone (its boxes move down), else inside it
                        if (line > 0 && word + a <= max)
                        {
                            for (int k = m_Quads.Count - (i - wordStart); k < m_Quads.Count; k++) m_Quads[k] = new Rect(m_Quads[k].x - line, m_Quads[k].y + h, m_Quads[k].width, h);
                            m_LineWidths.Add(line); line = 0;
                        }
                        else { m_LineWidths.Add(line + word); line = 0; word = 0; wordStart = i; }
                    }
                    m_Quads.Add(new Rect(line + word, m_LineWidths.Count * h, a, h));
                    word += a;
                }
                if (m_Quads.Count < characterCount) m_Quads.Add(new Rect(line + word, m_LineWidths.Count * h, 0, h));
                m_LineWidths.Add(line + word);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] protected string m_Text = string.Empty;
        protected bool m_DisableFontTextureRebuiltCallback;
        private Font m_Font;
        private int m_FontSize = 14;
        private FontStyle m_FontStyle;
        private TextAnchor m_Alignment;
        private HorizontalWrapMode m_HorizontalOverflow;
        private VerticalWrapMode m_VerticalOverflow;
        private float m_LineSpacing = 1f;

        public virtual string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                SetVerticesDirty(); SetLayoutDirty();
            }
        }
        public Font font { get => m_Font; set { if (m_Font == value) return; m_Font = value; SetAllDirty(); } }
        public int fontSize { get => m_FontSize; set { if (m_FontSize == value) return; m_FontSize = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public FontStyle fontStyle { get => m_FontStyle; set { if (m_FontStyle == value) return; m_FontStyle = value; SetVerticesDirty(); SetLayoutDirty(); } }
        /// <summary>
        /// The anchor is stored and marks the text dirty, but TextGenerationSettings here has no
        /// field for it and never gets it. So it changes nothing on screen, unlike Unity, which
        /// places the lines in the rect by it.
        /// </summary>
        public TextAnchor alignment { get => m_Alignment; set { if (m_Alignment == value) return; m_Alignment = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public HorizontalWrapMode horizontalOverflow { get => m_HorizontalOverflow; set { if (m_HorizontalOverflow == value) return; m_HorizontalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public VerticalWrapMode verticalOverflow { get => m_VerticalOverflow; set { if (m_VerticalOverflow == value) return; m_VerticalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public float lineSpacing { get => m_LineSpacing; set { if (m_LineSpacing == value) return; m_LineSpacing = value; SetVerticesDirty(); SetLayoutDirty(); } }
        /// <summary>
        /// These five are plain properties here, so setting them marks nothing dirty and the next
        /// rebuild picks them up. In Unity, each of these setters dirties the vertices and the
        /// layout.
        /// </summary>
        public bool supportRichText { get; set; } = true;
        public bool alignByGeometry { get; set; }
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public float pixelsPerUnit => canvas != null ? canvas.scaleFactor : 1f;
        private TextGenerator m_TextCacheForLayout;
        public TextGenerator cachedTextGeneratorForLayout => m_TextCacheForLayout ??= new TextGenerator();

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings
            {
                generationExtents = extents, font = font, color = color, fontSize = fontSize, lineSpacing = lineSpacing, richText = supportRichText,
                scaleFactor = pixelsPerUnit, fontStyle = fontStyle, alignByGeometry = alignByGeometry,
                resizeTextForBestFit = resizeTextForBestFit, resizeTextMinSize = resizeTextMinSize, resizeTextMaxSize = resizeTextMaxSize,
                verticalOverflow = verticalOverflow, horizontalOverflow = horizontalOverflow,
                pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f),
            };
        }

        // one quad a character, in the text's colour, from the rect's top left
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            // This goes on even when font is null, whereas Unity's Text draws nothing without a
            // font.
            var r = GetPixelAdjustedRect();
            // One generator serves both drawing and layout here, while Unity draws from
            // cachedTextGenerator. The quads must be read straight after Populate, because any
            // preferredWidth or preferredHeight call lays them out again and replaces them.
            cachedTextGeneratorForLayout.Populate(m_Text, GetGenerationSettings(r.size));
            Color32 c = color;
            toFill.Clear();
            foreach (var q in cachedTextGeneratorForLayout.m_Quads)
            {
                int n = toFill.currentVertCount;
                float x = r.xMin + q.x, y = r.yMax - q.y;
                // Every quad gets the whole 0 to 1 UV square because there is no font atlas,
                // unlike Unity, where each glyph's UVs point into the font texture.
                toFill.AddVert(new Vector3(x, y - q.height), c, new Vector2(0f, 0f));
                toFill.AddVert(new Vector3(x, y), c, new Vector2(0f, 1f));
                toFill.AddVert(new Vector3(x + q.width, y), c, new Vector2(1f, 1f));
                toFill.AddVert(new Vector3(x + q.width, y - q.height), c, new Vector2(1f, 0f));
                toFill.AddTriangle(n, n + 1, n + 2);
                toFill.AddTriangle(n + 2, n + 3, n);
            }
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => 0;
        public virtual float preferredWidth => cachedTextGeneratorForLayout.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero)) / pixelsPerUnit;
        public virtual float flexibleWidth => -1;
        public virtual float minHeight => 0;
        public virtual float preferredHeight
        {
            get
            {
                var w = rectTransform != null ? rectTransform.rect.size.x : 0f;
                return cachedTextGeneratorForLayout.GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(w, 0.0f))) / pixelsPerUnit;
            }
        }
        public virtual float flexibleHeight => -1;
        public virtual int layoutPriority => 0;
    }
}
