/*
 * Flags for which transform axes or alpha a tween drives, one bit each from X at 0x1 to Alpha at
 * 0x200. They combine by OR.
 */
using System;
using pure.lua;
using UnityEngine;
using XLua;

namespace pure.utils.tween
{
	
	[Flags]
	[LuaNameSpace]
	[LuaCallCSharp(GenFlag.No)]

    [GCOptimize(OptimizeFlag.Default)]
    public enum TweenParamater
	{
		X		= 0x0001,
		Y		= 0x0002,
		Z		= 0x0004,
	
		ScaleX	= 0x0008,
		ScaleY	= 0x0010,
		ScaleZ	= 0x0020,
		
		RotateX = 0x0040,
		RotateY = 0x0080,
		RotateZ = 0x0100, 
		
		Alpha = 0x0200
	}
}
