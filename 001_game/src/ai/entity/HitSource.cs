/*
 * Bit flags with None as 0; e.g. Hit|Fly is 5.
 */
using System;
using XLua;

namespace game.ai.entity
{
	[Flags]
	public enum HitSource
	{
		None = 0,
		Hit = 0x1,
		Move = 0x2,
		Fly = 0x4,
		Rebound = 0x8,
	}
}
