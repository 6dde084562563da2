/*
 * Declares a sealed subclass of game.ui.Icon3D_Dll in mono.ui with no members.
 */
namespace mono.ui
{
    public sealed class Icon3D : game.ui.Icon3D_Dll
    {
    }
}
