/*
 * Declares a sealed subclass of game.ui.Icon3DRotater_Dll in mono.ui with no members.
 */
namespace mono.ui
{
    public sealed class Icon3D3DRotater : game.ui.Icon3DRotater_Dll
    {

    }
}
