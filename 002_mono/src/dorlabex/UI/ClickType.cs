/*
 * Kinds of pointer interaction, each a separate bit so that a handler can accept several at once
 * by OR-combining them.
 */
using pure.lua;

namespace dorlabex.UI
{
    [System.Flags]
    [LuaNameSpace]
    public enum ClickType
    {
        Click = 1 << 0,
        DoubleClick = 1 << 1,
        Press = 1 << 2,
        PointerEnter = 1 << 3,
        PointerExit = 1 << 4,
        PointerMove = 1 << 5,
        RightDoubleClick = 1 << 6
    }
}
