/*
 * Sealed component that adds nothing to game.ui.PreloadSlider_Dll.
 */
namespace mono.ui.preload
{
    using game.ui;

    public sealed class PreloadSlider : game.ui.PreloadSlider_Dll
    {
    }
}
