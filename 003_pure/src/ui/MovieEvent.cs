/*
 * Names the movie playback events, Loop and Complete. The type is marked for XLua's GC
 * optimization.
 */
using pure.lua;
using XLua;

namespace pure.ui {
	[LuaNameSpace]
	[GCOptimize(OptimizeFlag.Default)]
	[LuaCallCSharp(GenFlag.No)]
	public enum MovieEvent {
		Loop,
		Complete
	}
}
