/*
 * Exposes a static SetMask to Lua through XLua attributes and forwards the mask to the shared
 * MonsterSync instance, doing nothing while no instance is set.
 */
using pure.lua;
using UnityEngine;
using XLua;

namespace mono.boss
{
	[LuaCallCSharp, LuaNameSpace]
	public static class BridgeMonsterSync
	{
		internal static MonsterSync instance;
		[LuaNameSpace]
		public static void SetMask(long mask)
		{
			if (!instance) return;
			instance.SetMask(mask);
		}
	}
}
