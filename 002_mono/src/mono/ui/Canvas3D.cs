/*
 * Declares a sealed subclass of game.ui.Canvas3D_Dll in mono.ui with no members.
 */
namespace mono.ui
{
    public sealed class Canvas3D : game.ui.Canvas3D_Dll
    {
    }
}
