/*
 * Bit flags with no zero member; Focus|Select gives 3.
 */
using System;
using XLua;

namespace game.ai.entity
{
	[Flags]
	public enum EntitySelectMode
	{
		Focus  = 0x1,
		Select = 0x2,
	}
}
