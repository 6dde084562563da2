/*
 * Open subclass that adds nothing to game.ui.GridLayoutFixRenderer_Dll.
 */
namespace mono.ui.grid
{
    using game.ui;

    public class GridLayout_FixRenderer : game.ui.GridLayoutFixRenderer_Dll
    {
    }
}
