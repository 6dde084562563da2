/*
 * Sealed component that adds nothing to game.ui.GridHandMarkSource_Dll.
 */
namespace mono.ui.grid
{
    using game.ui;

    public sealed class GridLayout_HandMarkSource : game.ui.GridHandMarkSource_Dll
    {
    }
}
