/*
 * Mesh effect for title text. It spreads the glyphs apart by a fixed spacing, centred on the text,
 * and recolors each vertex with a vertical gradient while keeping the vertex's own alpha. Each
 * enable and every LateUpdate also force the Text on this object to be enabled and to have a font,
 * taken from OS fonts when missing. The same pass gives it the fallback string when its text is
 * blank. The color and spacing setters mark vertices dirty so the mesh rebuilds with the new
 * values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace mono.ui.elements
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(PText))]
	public sealed class TitleTextStyleEffect : BaseMeshEffect
    {
        /// <summary>
        /// Tried in order by CreateDynamicFontFromOSFont when the Text has no font.
        /// </summary>
        private static readonly string[] FallbackFontNames =
        {
            "Fjalla One",
            "Anton",
            "Impact",
            "Arial Narrow",
            "Arial"
        };

        [SerializeField]
        private Color _bottomColor = new Color32(226, 207, 157, 255);

        [SerializeField]
        private Color _topColor = new Color32(245, 238, 184, 255);

        /// <summary>
        /// Offset added per glyph index; the setter keeps it at zero or more.
        /// </summary>
        [SerializeField]
        private float _characterSpacing = 0.9f;

        /// <summary>
        /// Put into the Text whenever its text is null or whitespace; an empty value turns this
        /// off.
        /// </summary>
        [SerializeField]
        private string _fallbackText = "ENHANCE";

        public Color bottomColor
        {
            get { return _bottomColor; }
            set
            {
                _bottomColor = value;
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

        public string fallbackText
        {
            get { return _fallbackText; }
            // No redraw here; LateUpdate applies a new string on the next frame if the text is
            // blank.
            set { _fallbackText = value; }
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

        protected override void OnEnable()
        {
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
            // Assumes four vertices per glyph; for 5 glyphs at spacing 0.9, offset is 3.6, moving
            // glyph 0 by -1.8 and glyph 4 by +1.8.
            var characterCount = vertexHelper.currentVertCount / 4;
            var spacingOffset = Mathf.Max(0, characterCount - 1) * _characterSpacing;

            for (var i = 0; i < vertexHelper.currentVertCount; i++)
            {
                vertexHelper.PopulateUIVertex(ref vertex, i);
                var characterIndex = i / 4;
                vertex.position.x += characterIndex * _characterSpacing - spacingOffset * 0.5f;
                vertexHelper.SetUIVertex(vertex, i);
                minY = Mathf.Min(minY, vertex.position.y);
                maxY = Mathf.Max(maxY, vertex.position.y);
            }

            // The floor avoids dividing by zero when every vertex has the same y.
            var height = Mathf.Max(0.0001f, maxY - minY);
            for (var i = 0; i < vertexHelper.currentVertCount; i++)
            {
                vertexHelper.PopulateUIVertex(ref vertex, i);
                var normalizedY = Mathf.Clamp01((vertex.position.y - minY) / height);
                var gradientColor = Color.Lerp(_bottomColor, _topColor, normalizedY);
                // vertex.color is a Color32, so its byte alpha is scaled to 0..1 to keep the
                // Text's own fade on top of the gradient.
                gradientColor.a *= vertex.color.a / 255f;
                vertex.color = gradientColor;
                vertexHelper.SetUIVertex(vertex, i);
            }
        }

        private void EnsureVisibleText()
        {
            // Falls back to GetComponent when the effect's graphic is not a Text.
            var textComponent = graphic as Text;
            if (textComponent == null)
            {
                textComponent = GetComponent<Text>();
            }

            if (textComponent == null)
            {
                return;
            }

            if (!textComponent.enabled)
            {
                textComponent.enabled = true;
                // SetAllDirty makes the re-enabled text rebuild its layout, vertices and material.
                textComponent.SetAllDirty();
            }

            if (textComponent.font == null)
            {
                // fontSize is floored at 1 so a zero or negative size still yields a font.
                textComponent.font = Font.CreateDynamicFontFromOSFont(FallbackFontNames, Mathf.Max(1, textComponent.fontSize));
            }

            if (string.IsNullOrWhiteSpace(textComponent.text) && !string.IsNullOrEmpty(_fallbackText))
            {
                textComponent.text = _fallbackText;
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
