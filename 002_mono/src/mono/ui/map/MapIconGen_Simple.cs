/*
 * Sealed component that adds nothing to game.ui.MapIconGen_Dll_Simple.
 */
namespace mono.ui.map
{
    using game.ui;

    public sealed class MapIconGen_Simple : game.ui.MapIconGen_Dll_Simple
    {
    }
}
