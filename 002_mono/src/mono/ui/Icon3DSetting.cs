/*
 * Declares a sealed subclass of Icon3DSetting_Dll in mono.ui with no members.
 */
using game.ui;

namespace mono.ui
{
    public sealed class Icon3DSetting : Icon3DSetting_Dll
    {
    }
}
