/*
 * Bit flags classifying scene entities, one bit per kind from Host 0x1 to Temp 0x100, so a mask
 * such as Player|Npc (6) matches several kinds at once; None is 0.
 */
using System;
using System.ComponentModel;
using pure.lua;
using XLua;

namespace game.ai.entity
{
	[Flags]
	[LuaNameSpace]
	public enum EntityType
	{
		None     = 0,
		[Description("主角")]
		Host     = 0x1,

		[Description("其他玩家")]
		Player   = 0x2,

		[Description("Npc")]
		Npc      = 0x4,

		[Description("掉落物")]
		Drop     = 0x8,

		[Description("传送阵")]
		Teleport = 0x10,

		[Description("子弹")]
		Bullet   = 0x20,

		[Description("区域")]
		Region   = 0x40,

		[Description("Npc区域")]
		NpcRegion = 0x80,

		[Description("其他")]
		Temp        = 0x100
	}
}
