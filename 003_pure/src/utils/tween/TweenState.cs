/*
 * Tween states with values 0 to 3. This is not a Flags enum, and STARTED (3) shares bits with
 * PAUSED and PLAYING, so compare states by equality.
 */
using pure.lua;
using XLua;

namespace pure.utils.tween
{
	[LuaNameSpace]
	[LuaCallCSharp(GenFlag.No)]
    [GCOptimize(OptimizeFlag.Default)]
	public enum TweenState
	{
		STOPPED = 0,
		PAUSED = 0x1,
		PLAYING = 0x2,
		STARTED = 0x3
	}
}
