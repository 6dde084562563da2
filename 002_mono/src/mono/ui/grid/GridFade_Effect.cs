/*
 * Sealed component that adds nothing to game.ui.GridFadeEffect_Dll.
 */
namespace mono.ui.grid
{
    using game.ui;

    public sealed class GridFade_Effect : game.ui.GridFadeEffect_Dll
    {
    }
}
