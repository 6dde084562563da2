/*
 * Holds public static TextMeshPro font, asset, input and text references that any code can set or
 * read.
 */
using TMPro;

namespace pure.ui {
    public static class TextMeshProUtility {
        public static TMP_FontAsset useFontAsset;
        public static TMP_Asset useTextAsset;
        public static TMP_InputField useInput;
        public static TMP_Text useText;
    }
}
