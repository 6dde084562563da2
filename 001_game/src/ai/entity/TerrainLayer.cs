/*
 * Bit flags Safe 1 and Fly 2, so Safe|Fly is 3; None is 0.
 */
using System;
using pure.lua;
using XLua;

namespace game.ai.entity
{
	[Flags]
	public enum TerrainLayer
	{
		None = 0x0,
		Safe = 0x1,
		Fly = 0x2,
	}
}
