/*
 * Bit flags Ally 1, Enemy 2 and Self 4, so Ally|Self is 5; None is 0.
 */
using System;
using System.ComponentModel;
using pure.lua;
using XLua;

namespace game.ai.entity
{
	[LuaNameSpace]
	[Flags]
	public enum Relation
	{
		None	= 0,
		[Description("友方")]Ally	= 0x1,

		[Description("敌方")]Enemy	= 0x2,

		[Description("自身")]Self		= 0x4
	}
}
