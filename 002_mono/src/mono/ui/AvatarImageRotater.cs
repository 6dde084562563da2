/*
 * Declares a sealed subclass of AvatarImageRotater_Dll in mono.ui with no members.
 */
using game.ui;

namespace mono.ui
{

    public sealed class AvatarImageRotater : AvatarImageRotater_Dll
    {
    }
}
