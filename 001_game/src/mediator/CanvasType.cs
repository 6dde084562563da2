/*
 * String keys naming canvas layers: three SCENE_ constants for label, float text and bubble
 * layers, and six PANEL_ constants for panel layers from Bottom to Misc.
 */
namespace game.mediator {

    public static class CanvasType {
        public const string SCENE_LABLE = "Label";
        public const string SCENE_FLOATTEXT = "FloatText";
        public const string SCENE_BUBBLE = "Bubble";

        public const string PANEL_BOTTOM = "Bottom";
        public const string PANEL_BASE = "Base";
        public const string PANEL_FREE = "Free";
        public const string PANEL_COVER = "Cover";
        public const string PANEL_TOP = "Top";
        public const string PANEL_MISC = "Misc";
    }
}
