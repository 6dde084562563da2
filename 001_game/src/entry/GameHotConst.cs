/*
 * Holds the current version data as a shared, mutable static field, plus a constant path to the
 * preload panel prefab.
 */
using pure.assetdb;

namespace game.entry
{
    public static class GameHotConst
    {
        public static VersionData current;      

        public const string PANEL = "Assets/Res/Prelogin/Panel_SP/PreloadPanel.prefab";
    }
}
