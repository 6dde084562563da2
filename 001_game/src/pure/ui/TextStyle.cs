/*
 * Holds a serializable set of text settings that Validate copies onto a TextBase component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace pure.ui
{
    [System.Serializable]
    public class TextStyle
    {
        [SerializeField] private int _fontSize = 24;
        [SerializeField] private bool _richText;
        [SerializeField] private TextAnchor _alignment = TextAnchor.MiddleCenter;
        [SerializeField] private HorizontalWrapMode _hwrap;
        [SerializeField] private VerticalWrapMode _vwrap;
        [SerializeField] private bool _bestFit = false;
        [SerializeField] private int _minSize = 18;
        [SerializeField] private int _maxSize = 30;
        [SerializeField] private float _lineSpacing = 1;
        [SerializeField] private FontStyle _fontStyle = FontStyle.Normal;
        [SerializeField] private Font _font = null;

        /// <summary>
        /// Does nothing when the instance is null or destroyed, because Unity objects test false in
        /// that case.
        /// </summary>
        public void Validate(game.ui.TextBase instance)
        {
            if (instance)
            {
                instance.alignment = _alignment;
                instance.fontSize = _fontSize;
                instance.supportRichText = _richText;
                instance.horizontalOverflow = _hwrap;
                instance.verticalOverflow = _vwrap;
                instance.resizeTextForBestFit = _bestFit;
                // The min and max sizes only take effect when best fit is on.
                instance.resizeTextMaxSize = _maxSize;
                instance.resizeTextMinSize = _minSize;
                instance.lineSpacing = _lineSpacing;
                instance.fontStyle = _fontStyle;
                // A font is written only when one is assigned, so a null font keeps the
                // component's current font.
                if (_font)
                {
                    instance.font = _font;
                }
            }
        }
    }
}
