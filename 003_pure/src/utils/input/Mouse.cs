/*
 * Mouse is a bitmask of buttons and MouseKey numbers the same buttons 0 to 2, so each Mouse value
 * equals 1 << its MouseKey.
 */
using System;
using pure.lua;

namespace pure.utils.input
{
    [Flags]
    public enum Mouse : int
    {
        Left = 0b001,
        Right = 0b010,
        Middle = 0b100,
    }

    [LuaNameSpace]
    public enum MouseKey
    {
        Left = 0x0,
        Right = 0x1,
        Middle = 0x2,
    }
}
