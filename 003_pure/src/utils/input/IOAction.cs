/*
 * Input action flags. None is 0 and each other member is one bit.
 */
using System;
using pure.lua;

namespace pure.utils.input
{
    [LuaNameSpace]
    [Flags]
    public enum IOAction
    {
        None = 0x0,
        Down = 0x1,
        Up = 0x2,
        Hold = 0x4,
        Click = 0x8,
    }
}
