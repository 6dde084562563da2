/*
 * Play direction: FORWARD is 0 and the default, REVERSE is 1.
 */
using pure.lua;
using XLua;

namespace pure.utils.tween
{
	[LuaNameSpace]
	[LuaCallCSharp(GenFlag.No)]
	public enum TweenDirection
	{
		FORWARD = 0,
		REVERSE = 0x1
	}
}
