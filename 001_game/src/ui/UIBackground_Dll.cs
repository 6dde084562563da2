/*
 * Background element whose optional child TextBase shows a text. Changing the text marks Data
 * invalid, and Draw redraws in the order style, text style, data. A style redraw finds the child
 * field when labelType includes Text and marks TextStyle invalid, so the text style check just
 * after it reapplies _textStyle to that field. Language support goes through langKey, multiLang,
 * Restore and langContent, which returns the current text.
 */
using JetBrains.Annotations;
using pure.lang;
using pure.refactor;
using pure.ui;
using pure.utils.task;
using UnityEngine;
using XLua;

namespace game.ui
{
    /// <summary>
    /// UI背景
    /// </summary>
    public abstract class
            UIBackground_Dll : UICore
                             , ILangElement
                             , IValueField<string>
    {
        [EnumFlag]
        public UIButtonCore.LabelType labelType;

        [Asset(typeof(Sprite), "png")]
        string _labelImage;

        [SerializeField]
        TextStyle _textStyle = new TextStyle();

        [SerializeField]
        private bool _multiLang = true;

        [SerializeField] 
        private string _langKey=string.Empty;

        /// <summary>
        /// Default for new components; serialized values replace it.
        /// </summary>
        [SerializeField] string _text = "abc";

        TextBase _field;

        public string labelImage
        {
            get { return _labelImage; }
            set
            {
                if (_labelImage != value)
                {
                    _labelImage = value;
                    Invalidate(InvalidateType.Data);
                }
            }
        }

        public bool multiLang
        {
            get { return _multiLang; }
            set { _multiLang = value; }
        }
        /// <summary>
        /// Excluded from generated Lua bindings by XLua's BlackList.
        /// </summary>
        [BlackList]
        public string langContent
        {
            get { return _text; }
        }

        public string langKey { get { return _langKey; } set { _langKey = value; } }

        /// <summary>
        /// 文本
        /// </summary>
        public string text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    Invalidate(InvalidateType.Data);
                }
            }
        }

        public void Restore(string val)
        {
            // Goes through the property, so restoring the current value triggers no redraw.
            text = val;
        }

        protected override void Draw()
        {
            if (IsInvalidate(InvalidateType.Style))
            {
                DrawStyle();
                Invalidate(InvalidateType.TextStyle, false);
            }
            if (IsInvalidate(InvalidateType.TextStyle))
            {
                draw_textstyle();
            }
            if (IsInvalidate(InvalidateType.Data))
            {
                draw_data();
            }
        }

        protected override void DrawStyle()
        {
            base.DrawStyle();
            // Without the Text flag, _field keeps its old value (null at first), so draw_data and
            // draw_textstyle skip it.
            if ((labelType & UIButtonCore.LabelType.Text) != 0)
            {
                _field = GetComponentInChildren<TextBase>();
            }
        }

        void draw_data()
        {
            if (_field)
            {
                _field.text = _text;
            }
        }

        void draw_textstyle()
        {
            if (_field)
            {
                _textStyle.Validate(_field);
            }
        }

        /// <summary>
        /// Both explicit members work on the same text as the property.
        /// </summary>
        void IValueField<string>.SetValue(string val) { text = val; }

        string IValueField<string>.GetValue() { return _text; }
    }
}
