/*
 * Flags naming which UI properties a tween drives. Each member is a distinct bit, so values
 * combine by bitwise OR.
 */
using System;
using UnityEngine;
using pure.lua;
using pure.utils.tween;
using XLua;

namespace pure.ui
{
	[LuaNameSpace]
	[Flags]
	[GCOptimize(OptimizeFlag.Default)]
	[LuaCallCSharp(GenFlag.No)]
	public enum UITweenParameter
	{
		X = 0x1,
		Y = 0x2,
		ScaleX = 0x004,
		ScaleY = 0x008,
		RotateZ = 0x0010,
		Alpha = 0x0020,
		Color = 0x0040
	}
}
