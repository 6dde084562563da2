/*
 * Sealed component that adds nothing to game.ui.PRectExpender_Dll.
 */
namespace mono.ui.utils
{
    using game.ui;

    public sealed class RectExpender : game.ui.PRectExpender_Dll
    {
    }
}
