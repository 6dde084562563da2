/*
 * Whether a tween runs from its value or to it. From is 0, the default.
 */
using pure.lua;
using XLua;

namespace pure.utils.tween
{
	[LuaNameSpace]
	[LuaCallCSharp(GenFlag.No)]
	public enum TweenTargetMode
	{
		From = 0,
		To = 0x1
	}
}
