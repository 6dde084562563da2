/*
 * Bit flags for press, release and click, one bit each, so several states combine by OR.
 */
using System;
using pure.lua;
using XLua;

namespace pure.utils.input
{
	[Flags]
    [LuaNameSpace]
    [GCOptimize(OptimizeFlag.Default)]
    [LuaCallCSharp(GenFlag.No)]
    public enum ButtonStatus
	{
        Press = 1 << 0,
		Release = 1 << 1,
		Click = 1 << 2
	}
}
