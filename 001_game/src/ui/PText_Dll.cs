/*
 * Text element that can be translated by a language key when multiLang is on, and whose value can
 * be set and read through IValueField. Restore and SetValue both go through the text property, so
 * a subclass that overrides text sees every change.
 */
using pure.lang;
using pure.ui;
using UnityEngine;

namespace game.ui
{
    /// <summary>
    /// Plain text of the UI, translated through its language key when multiLang is on.
    /// </summary>
    public abstract class PText_Dll : TextBase, ILangElement, IValueField<string>
    {
        [SerializeField] private bool _multiLang = true;
        [SerializeField] private string _langKey = string.Empty;

        public bool multiLang
        {
            get => _multiLang;
            set => _multiLang = value;
        }

        /// <summary>
        /// Returns whatever text currently returns.
        /// </summary>
        public string langContent => text;

        public string langKey
        {
            get => _langKey;
            set => _langKey = value;
        }

        public void Restore(string val)
        {
            text = val;
        }

        void IValueField<string>.SetValue(string val)
        {
            text = val;
        }

        string IValueField<string>.GetValue()
        {
            // Reads the m_Text field rather than the text property, so an override of the text
            // getter, as in PRichText_Dll, is not used here.
            return m_Text;
        }
    }
}
