/*
 * Sealed component that adds nothing to game.ui.MapClicker_Dll.
 */
namespace mono.ui.map
{
    using game.ui;

    public sealed class MapClicker : game.ui.MapClicker_Dll
    {
    }
}
