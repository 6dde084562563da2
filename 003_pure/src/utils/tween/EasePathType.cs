/*
 * Ease path shape, a straight line or a Catmull-Rom curve, plus whether grouped tweens run one
 * after another or together.
 */
using pure.lua;
using XLua;

namespace pure.utils.tween
{
	[LuaNameSpace]
	[LuaCallCSharp(GenFlag.No)]
	public enum EasePathType
	{
		LINE = 0,
		CATMULLROM = 0x1
	}

	[LuaCallCSharp(GenFlag.No)]
	[GCOptimize(OptimizeFlag.Default)]
	public enum TweenGroupMode
	{
		Sequential,
		Concurrent,
	}
}
