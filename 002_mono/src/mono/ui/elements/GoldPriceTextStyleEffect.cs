/*
 * After the Text builds its glyph quads, ModifyMesh moves each glyph sideways to spread the run
 * evenly around its original center, then recolors every vertex with a three-stop vertical
 * gradient measured over the whole label's height. EnsureVisibleText runs on enable and every
 * LateUpdate to turn the Text back on, give it an OS font when none is set, and fill blank text.
 * The color, middle point and spacing setters mark vertices dirty so the mesh is rebuilt with the
 * new values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace mono.ui.elements
{
    // Applies the release HUD's gold digit gradient and per-digit spacing to a
    // Unity UI Text price. Empty labels fall back to a placeholder price.
    [DisallowMultipleComponent]
    [RequireComponent(typeof(PText))]
    public sealed class GoldPriceTextStyleEffect : BaseMeshEffect
    {
        // Prefer a condensed poster face over Arial's narrow display so HUD
        // count/max text stays bold and legible when Unity falls back to the OS.
        private static readonly string[] FallbackFontNames =
        {
            "Fjalla One",
            "Anton",
            "Impact",
            "Arial Narrow",
            "Arial"
        };

        [SerializeField]
        private Color _bottomColor = new Color32(181, 121, 22, 255);

        [SerializeField]
        private Color _middleColor = new Color32(246, 201, 75, 255);

        [SerializeField]
        private Color _topColor = new Color32(255, 240, 163, 255);

        /// <summary>
        /// Fraction of the label height where the middle color is reached; ModifyMesh clamps it
        /// again because inspector edits bypass the setter.
        /// </summary>
        [SerializeField]
        [Range(0.05f, 0.95f)]
        private float _middlePoint = 0.56f;

        /// <summary>
        /// Extra x offset added for each glyph index, in the text's local units.
        /// </summary>
        [SerializeField]
        private float _characterSpacing = 0.15f;

        /// <summary>
        /// Changing this marks nothing dirty; the new text is only applied on the next LateUpdate
        /// when the label is blank.
        /// </summary>
        [SerializeField]
        private string _fallbackText = "$0";

        public Color bottomColor
        {
            get { return _bottomColor; }
            set
            {
                _bottomColor = value;
                SetVerticesDirty();
            }
        }

        public Color middleColor
        {
            get { return _middleColor; }
            set
            {
                _middleColor = value;
                SetVerticesDirty();
            }
        }

        public Color topColor
        {
            get { return _topColor; }
            set
            {
                _topColor = value;
                SetVerticesDirty();
            }
        }

        public float middlePoint
        {
            get { return _middlePoint; }
            set
            {
                _middlePoint = Mathf.Clamp(value, 0.05f, 0.95f);
                SetVerticesDirty();
            }
        }

        public float characterSpacing
        {
            get { return _characterSpacing; }
            set
            {
                _characterSpacing = Mathf.Max(0f, value);
                SetVerticesDirty();
            }
        }

        public string fallbackText
        {
            get { return _fallbackText; }
            set { _fallbackText = value; }
        }

        protected override void OnEnable()
        {
            // Text is checked before the base enable so the first rebuild sees a usable font and
            // string.
            EnsureVisibleText();
            base.OnEnable();
        }

        private void LateUpdate()
        {
            EnsureVisibleText();
        }

        public override void ModifyMesh(VertexHelper vertexHelper)
        {
            if (!IsActive() || vertexHelper == null || vertexHelper.currentVertCount == 0)
            {
                return;
            }

            var vertex = new UIVertex();
            var minY = float.PositiveInfinity;
            var maxY = float.NegativeInfinity;
            // Assumes four vertices per glyph, so the glyph index is the vertex index divided by
            // 4.
            var glyphCount = vertexHelper.currentVertCount / 4;
            var totalCharacterSpacing = Mathf.Max(0, glyphCount - 1) * _characterSpacing;
            for (var i = 0; i < vertexHelper.currentVertCount; i++)
            {
                vertexHelper.PopulateUIVertex(ref vertex, i);

                var characterIndex = i / 4;
                // Example: 4 glyphs at 0.15 give a total of 0.45 and offsets -0.225, -0.075, 0.075
                // and 0.225, so the run stays centered.
                vertex.position.x += characterIndex * _characterSpacing
                    - totalCharacterSpacing * 0.5f;

                vertexHelper.SetUIVertex(vertex, i);

                minY = Mathf.Min(minY, vertex.position.y);
                maxY = Mathf.Max(maxY, vertex.position.y);
            }

            // Height has a small floor so a flat mesh does not divide by zero.
            var height = Mathf.Max(0.0001f, maxY - minY);
            var middle = Mathf.Clamp(_middlePoint, 0.05f, 0.95f);
            for (var i = 0; i < vertexHelper.currentVertCount; i++)
            {
                vertexHelper.PopulateUIVertex(ref vertex, i);
                var normalizedY = Mathf.Clamp01((vertex.position.y - minY) / height);
                // With middle 0.56, normalizedY 0.28 is halfway from bottom to middle, and 0.78 is
                // halfway from middle to top.
                var color = normalizedY <= middle
                    ? Color.Lerp(_bottomColor, _middleColor, normalizedY / middle)
                    : Color.Lerp(_middleColor, _topColor, (normalizedY - middle) / (1f - middle));

                // Multiplies in the vertex's own alpha, which is stored 0..255, so fades set on
                // the Text still apply.
                color.a *= vertex.color.a / 255f;
                vertex.color = color;
                vertexHelper.SetUIVertex(vertex, i);
            }
        }

        private void EnsureVisibleText()
        {
            var text = graphic as Text;
            if (text == null)
            {
                text = GetComponent<Text>();
            }
            if (text == null)
            {
                return;
            }

            if (!text.enabled)
            {
                text.enabled = true;
                text.SetAllDirty();
            }
            if (text.font == null)
            {
                // Asks the OS for the listed font names and uses whichever it can find; font size
                // is at least 1.
                text.font = Font.CreateDynamicFontFromOSFont(FallbackFontNames, Mathf.Max(1, text.fontSize));
            }
            // Whitespace-only text counts as blank; an empty fallback turns the replacement off.
            if (string.IsNullOrWhiteSpace(text.text) && !string.IsNullOrEmpty(_fallbackText))
            {
                text.text = _fallbackText;
            }
        }

        private void SetVerticesDirty()
        {
            if (graphic != null)
            {
                graphic.SetVerticesDirty();
            }
        }
    }
}
