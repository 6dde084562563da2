/*
 * Declares a sealed subclass of AvatarImage3D_Dll with no members, marked LuaCallCSharp for XLua.
 */
using game.ui;
using XLua;

namespace mono.ui
{
    [LuaCallCSharp]
    public sealed class AvatarImage3D : AvatarImage3D_Dll
    {
    }
}
