// Stand-in for the Unity engine: the automatic-layout immediate-mode GUI (GUILayout). As with GUI,
// nothing is drawn and no button is ever clicked.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal readonly float width;
        internal GUILayoutOption(float width) { this.width = width; }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static GUILayoutOption Width(float width) => new GUILayoutOption(width);
    }
}
