/*
 * Bit flags for NPC kinds; values skip bits (Collect 2 to Station 128, Pet 4096 to Follow 32768),
 * and a mask such as Npc|Trap is 1025.
 */
using System;
using System.ComponentModel;
using pure.lua;
using XLua;

namespace game.ai.entity
{
	[Flags]
	[LuaNameSpace]
	public enum NpcType
	{
		None = 0,
		[Description("怪物")]Npc     = 1,
		[Description("采集物")]Collect=2,
		[Description("驿站")]Station =128,
		[Description("系统Npc")]SystemNpc  = 256,
		[Description("破碎物")]Broken=512,
		[Description("陷阱")]Trap    =1024,
		[Description("Robot")]Robot  =2048,
		[Description("宠物")]Pet    =4096,
		[Description("跟随物")]Follow   =32768
	}
}
