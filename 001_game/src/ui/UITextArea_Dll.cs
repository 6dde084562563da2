/*
 * Scrollable, multi-language text area that shows one string inside a scroll pane's content rect.
 * Changing text marks the Data pass as invalid. Draw then runs its passes in a fixed order (style,
 * text style, data, size), and each pass re-marks the passes that depend on it. The Data pass
 * writes the text into a child TextBase and sizes the content to the text's preferred height,
 * which makes long text scrollable. The child text field is found only during the style pass, so
 * data and text style updates do nothing before that pass has run.
 */
using pure.lang;
using pure.ui;
using pure.utils.task;
using UnityEngine;

namespace game.ui
{
    public abstract class UITextArea_Dll : BaseScrollPane, ILangElement, IValueField<string>
    {
        [SerializeField]
        private bool _multilang = false;
        public bool multiLang
        {
            get
            {
                return this._multilang;
            }
            set
            {
                this._multilang = value;
            }
        }
        [SerializeField]
        private string _langKey = string.Empty;
        public string langKey
        {
            get
            {
                return this._langKey;
            }
            set
            {
                this._langKey = value;
            }
        }

        /// <summary>
        /// Reports the current displayed text rather than the lang key.
        /// </summary>
        public string langContent
        {
            get
            {
                return _text;
            }
        }

        [SerializeField]
        private string _text = "text";
        /// <summary>
        /// Assigning an equal string does nothing, so no redraw is queued for unchanged text.
        /// </summary>
        public string text
        {
            get
            {
                return this._text;
            }
            set
            {
                if (this._text != value)
                {
                    this._text = value;
                    this.Invalidate(InvalidateType.Data);
                }
            }
        }
        [SerializeField]
        private TextStyle _textStyle = new TextStyle();
        private TextBase _textfield;
        private float _contentHeight = 100;
        public TextStyle textStyle
        {
            get
            {
                return _textStyle;
            }
        }
        /// <summary>
        /// Goes through the text setter, so the equality check and invalidation apply.
        /// </summary>
        public void Restore(string val)
        {
            text = val;
        }
        /// <summary>
        /// The order of the checks matters. Setting re-marks Data, TextStyle and Size; TextStyle
        /// re-marks Data; Data and Size both mark Position. A setting change therefore refreshes
        /// the field, reapplies the style, rewrites the text and redoes the layout in one call.
        /// </summary>
        protected override void Draw()
        {
            if (this.IsInvalidate(InvalidateType.Setting))
            {
                this.DrawStyle();
                this.Invalidate(InvalidateType.Data, false);
                this.Invalidate(InvalidateType.TextStyle, false);
                this.Invalidate(InvalidateType.Size, false);
            }
            if (this.IsInvalidate(InvalidateType.TextStyle))
            {
                this.draw_textstyle();
                this.Invalidate(InvalidateType.Data, false);
            }
            if (this.IsInvalidate(InvalidateType.Data))
            {
                this.DrawData();
                this.Invalidate(InvalidateType.Position, false);
            }
            if (this.IsInvalidate(InvalidateType.Size))
            {
                this.DrawLayout();
                this.Invalidate(InvalidateType.Position, false);
            }
        }

        /// <summary>
        /// Height follows preferredHeight after the text is assigned. For example, text whose
        /// preferred height is 340 makes content.sizeDelta.y 340 while x is unchanged.
        /// </summary>
        private void DrawData()
        {
            if (this._textfield)
            {
                this._textfield.text = this._text;
                this._contentHeight = this._textfield.preferredHeight;
                var size = this.content.sizeDelta;
                size.y = this._contentHeight;
                this.content.sizeDelta = size;
            }
        }

        /// <summary>
        /// Pins content to zero left and right insets and anchors it from (0,1) to (1,1). It spans
        /// the full width at the top edge, and only its height (set in DrawData) changes.
        /// </summary>
        protected override void UpdateContentSetting()
        {

            if (this.content)
            {
                this.content.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, 0);
                this.content.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 0);
                this.content.anchorMin = Vector2.up;
                this.content.anchorMax = Vector2.one;
            }
        }
        /// <summary>
        /// The text field is re-fetched on each style pass, so replacing the child TextBase takes
        /// effect on the next setting invalidation.
        /// </summary>
        protected override void DrawStyle()
        {
            base.DrawStyle();
            this._textfield = GetComponentInChildren<TextBase>();
        }

        private void draw_textstyle()
        {
            if (this._textfield)
            {
                this._textStyle.Validate(this._textfield);
            }
        }

        void IValueField<string>.SetValue(string val)
        {
            this.text = val;
        }

        string IValueField<string>.GetValue()
        {
            return this._text;
        }
    }
}
