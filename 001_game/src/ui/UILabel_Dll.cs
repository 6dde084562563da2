/*
 * Label control that stores text and a style and writes them to its TextBase components when
 * drawn. A Style pass rescans the components and flags TextStyle; TextStyle applies the style to
 * each component; Data writes the text. Changing the text flags only Data. The component list is
 * filled only by a Style pass, so text set before the first one reaches no component.
 */
using pure.ui;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;

namespace game.ui
{
    public abstract class UILabel_Dll : UICore, IValueField<string>
    {
        [SerializeField] private bool _multiLang;
        
        public bool multiLang
        {
            get => _multiLang;
            set => _multiLang = value;
        }
        
        [SerializeField] private string _langKey = string.Empty;
        /// <summary>
        /// Returns the current label text as stored.
        /// </summary>
        public string langContent => _text;
        public string langKey
        {
            get => _langKey;
            set => _langKey = value;
        }

        #region Text
        [SerializeField]
        private string _text = "Label";
        public string text
        {
            get => _text;
            set
            {
                // Assigning an equal string does not trigger a redraw.
                if(_text != value)
                {
                    _text = value;
                    Invalidate(InvalidateType.Data);
                }
            }
        }
        #endregion

        #region Main Style
        [SerializeField]
        private TextStyle _textStyle = new TextStyle();
        public TextStyle textStyle => _textStyle;
        #endregion

        #region public api
        /// <summary>
        /// Same as setting text.
        /// </summary>
        public void Restore(string val)
        {
            text = val;
        }
        #endregion

        #region impl CoreB
        [System.NonSerialized]
        private TextBase[] _textList;

        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Style runs first so the component list is current before style and text are applied.
        /// </summary>
        protected override void Draw()
        {
            if (IsInvalidate(InvalidateType.Style))
            {
                DrawStyle();
                Invalidate(InvalidateType.TextStyle, false);
            }

            if (IsInvalidate(InvalidateType.TextStyle))
            {
                DrawTextStyle();
            }

            if (IsInvalidate(InvalidateType.Data))
            {
                DrawText();
            }
        }

        protected override void DrawStyle()
        {
            base.DrawStyle(); 
            // Collects TextBase components on this object and its active descendants; components
            // added later are found only on the next Style pass.
            _textList = GetComponentsInChildren<TextBase>();
        }

        private void DrawTextStyle()
        {
            if(_textList != null)
            {
                for (int i = 0; i < _textList.Length; i++)
                {
                    // TextStyle.Validate is applied to each component in turn.
                    _textStyle.Validate(_textList[i]);
                }
            }
        }

        private void DrawText()
        {
            if(_textList != null)
            {
                for (int i = 0; i < _textList.Length; i++)
                {
                    _textList[i].text = text;
                }
            }
        }
        #endregion
        
        //ItemRendered impl
        void IValueField<string>.SetValue(string val)
        {
            text = val;
        }

        string IValueField<string>.GetValue()
        {
            return text;
        }
    }
}
