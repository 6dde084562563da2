/*
 * Describes a text element with a multi-language switch, a language key, read-only content, and a
 * Restore method that takes a string.
 */
namespace pure.lang {
    public interface ILangElement {
        bool multiLang { get; set; }
        string langContent { get; }
        string langKey { get; set; }
        void Restore(string val);
    }
}
