/*
 * Text input with a placeholder. It wraps a child InputField and PText_Dll and keeps its own copy
 * of the entered text. While that copy is empty, the field shows defaultText in noneColor with
 * Standard content type. When the field first gains focus, LateUpdate swaps in the real text,
 * content type and normalColor. Edits flow back only through onEndEdit, which stores the text and
 * queues a redraw. The field is bound in the style pass and unbound on disable, so draw_data and
 * Insert rely on DrawStyle having run first.
 */
using pure.lang;
using pure.ui;
using pure.utils.task;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace game.ui
{
    public abstract class UITextInput_Dll : UICore, ILangElement, IValueField<string>
    {
        [SerializeField]
        private bool _multiLang = true;
        public bool multiLang
        {
            get
            {
                return this._multiLang;
            }
            set
            {
                this._multiLang = value;
            }
        }
        [SerializeField]
        private string _langKey = string.Empty;
        /// <summary>
        /// Only the color of this child text is changed here, to tell the placeholder and real text
        /// apart.
        /// </summary>
        private PText_Dll _text;
        private InputField _field;
        public string defaultText = string.Empty;
        public int maxChar;
        public Color noneColor = Color.gray;
        public Color normalColor = Color.white;
        public InputField.InputType inputType;
        public InputField.CharacterValidation characterValidation;
        public InputField.LineType lineType;
        public InputField.ContentType contentType;
        /// <summary>
        /// One builder shared by every instance. Insert clears it before and after use.
        /// </summary>
        private static StringBuilder helpBuilder = new StringBuilder();
        /// <summary>
        /// When set, the next non-empty data draw moves the caret to the end once.
        /// </summary>
        private bool _caretDirty = false;
        /// <summary>
        /// Tracks whether focus has already been handled, so the placeholder-to-text swap in
        /// LateUpdate runs once per focus.
        /// </summary>
        private bool _isFoucs = false;
        private string _currentText = string.Empty;
        public string text
        {
            get
            {
                return this._currentText;
            }
            set
            {
                if (this._currentText != value)
                {
                    this._currentText = value;
                    this.Invalidate(InvalidateType.Data);
                }
            }
        }

        /// <summary>
        /// The lang system sees the placeholder, not the entered text. Restore writes to the same
        /// field.
        /// </summary>
        public string langContent
        {
            get
            {
                return defaultText;
            }
        }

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

        public void Restore(string val)
        {
            defaultText = val;
        }

        /// <summary>
        /// Re-enabling forgets any earlier focus and asks for the caret to move to the end on the
        /// next draw.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            this._isFoucs = false;
            this._caretDirty = true;
        }

        /// <summary>
        /// A style pass re-binds the field and always forces a data redraw afterwards.
        /// </summary>
        protected override void Draw()
        {
            if (this.IsInvalidate(InvalidateType.Setting))
            {
                this.DrawStyle();
                this.Invalidate(InvalidateType.Data, false);
            }
            if (this.IsInvalidate(InvalidateType.Data))
            {
                draw_data();
            }
        }
        /// <summary>
        /// Fires only on the transition into focus. It replaces the shown placeholder with the
        /// stored text before the user types. _text must have been found by DrawStyle.
        /// </summary>
        protected void LateUpdate()
        {
            if (this._field && !_isFoucs && this._field.isFocused)
            {
                this._isFoucs = true;
                this._field.text = this._currentText;
                this._field.contentType = contentType;
                _text.color = normalColor;
            }
        }
        protected override void DrawStyle()
        {
            base.DrawStyle();
            this._text = GetComponentInChildren<PText_Dll>();
            this.SetInputor(GetComponentInChildren<InputField>());
        }

        /// <summary>
        /// Removes the listener from the old field before switching, so re-binding during repeated
        /// style passes never adds a duplicate onEndEdit handler. All configured input settings are
        /// pushed into the new field.
        /// </summary>
        private void SetInputor(InputField f)
        {
            if (this._field)
            {
                this._field.onEndEdit.RemoveListener(on_input_change);
            }
            this._field = f;
            if (this._field)
            {
                this._field.onEndEdit.AddListener(on_input_change);
                this._field.text = _currentText;
                this._field.lineType = lineType;
                this._field.inputType = inputType;
                this._field.contentType = contentType;
                this._field.characterLimit = maxChar;
                this._field.characterValidation = characterValidation;
            }
        }
        /// <summary>
        /// Runs when editing ends, so _currentText lags behind typing until then. Clearing _isFoucs
        /// lets the next focus run the swap in LateUpdate again.
        /// </summary>
        private void on_input_change(string t)
        {
            this._currentText = t;
            this._isFoucs = false;
            this.Invalidate(InvalidateType.Data);
        }
        /// <summary>
        /// Needs both _text and _field bound. Empty or null text shows the placeholder; anything
        /// else shows the real text, and only that branch consumes a pending caret move.
        /// </summary>
        private void draw_data()
        {
            if (string.IsNullOrEmpty(_currentText))
            {
                _text.color = noneColor;
                _field.contentType = InputField.ContentType.Standard;
                _field.text = defaultText;
            }
            else
            {
                _text.color = normalColor;
                _field.contentType = contentType;
                _field.text = _currentText;
                if (_caretDirty)
                {
                    this._caretDirty = false;
                    _field.MoveTextEnd(false);
                }
            }
        }
        /// <summary>
        /// Does nothing if a caret move is already pending, so repeated calls queue a single
        /// redraw.
        /// </summary>
        public void AutoCaret()
        {
            if (!_caretDirty)
            {
                this._caretDirty = true;
                this.Invalidate(InvalidateType.Data);
            }
        }
        /// <summary>
        /// Unbinding here drops the onEndEdit listener while the component is disabled; DrawStyle
        /// binds it again.
        /// </summary>
        protected override void OnDisable()
        {
            SetInputor(null);
            this._isFoucs = false;
            base.OnDisable();
        }
        /// <summary>
        /// Splices val in at the caret while focused, otherwise appends it. For example, with
        /// "abc", focus and caret 1, inserting "X" gives "aXbc"; without focus it gives "abcX". The
        /// caret is clamped to the text length, and empty or null val is ignored.
        /// </summary>
        public void Insert(string val)
        {
            if (!string.IsNullOrEmpty(val))
            {
                helpBuilder.Length = 0;
                var s = Mathf.Min(_field.selectionFocusPosition, _currentText.Length);
                var e = s;
                if (!_isFoucs)
                {
                    s = e = _currentText.Length;
                }
                var a = _currentText.Substring(0, s);
                var b = _currentText.Substring(e, _currentText.Length - e);
                if (!string.IsNullOrEmpty(a))
                {
                    helpBuilder.Append(a);
                }
                helpBuilder.Append(val);
                if (!string.IsNullOrEmpty(b))
                {
                    helpBuilder.Append(b);
                }
                _currentText = helpBuilder.ToString();
                this.Invalidate(InvalidateType.Data);
                helpBuilder.Length = 0;
            }
        }
        /// <summary>
        /// Unlike the text setter, this always invalidates, even when the value is unchanged.
        /// </summary>
        void IValueField<string>.SetValue(string val)
        {
            _currentText = val;
            this.Invalidate(InvalidateType.Data);
        }

        string IValueField<string>.GetValue()
        {
            return _currentText;
        }
    }
}
