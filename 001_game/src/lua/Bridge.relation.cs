/*
 * Reads relation data (PK mode, team, guild and red-name status) from a Lua script. Functions are
 * bound lazily on the first call and bound again after a Lua reload, because the pre-reload hook
 * drops the table. Each query returns 0 or false when its function is not bound.
 */
using System;
using XLua;
using pure.lua;
using game.ai.entity;

namespace game.lua
{
	public static class BridgeRelation
	{
		static LuaFunction get_pk_mode, is_team_member, is_guild_member, is_red_name;
		static LuaTable s_bridge;

		static BridgeRelation()
		{
			LuaManager.onPreReload -= on_lua_clean;
			LuaManager.onPreReload += on_lua_clean;
		}

		static void on_lua_clean()
		{
			s_bridge?.Dispose();
			s_bridge = null;
		}

		static void ensure_lua()
		{
			// Binds once per loaded table. A missing script throws.
			if (!s_bridge) {
				if (!LuaManager.TryGet("relation_bridge", out s_bridge))
					throw new Exception("relation_bridge.lua lost");

				LuaManager.GetBridge(s_bridge, "getPkMode", out get_pk_mode);
				LuaManager.GetBridge(s_bridge, "isTeamMember", out is_team_member);
				LuaManager.GetBridge(s_bridge, "isGuildMember", out is_guild_member);
				LuaManager.GetBridge(s_bridge, "isRedName", out is_red_name);
			}
		}

		public static int GetPkMode()
		{
			ensure_lua();
			// 0 is the fallback PK mode when getPkMode is not bound.
			return get_pk_mode != null ? get_pk_mode.Func<int>() : 0;
		}

		public static bool IsTeamMember(long id)
		{
			ensure_lua();
			// The id crosses into Lua as a long. False covers both an unbound function and a Lua
			// false.
			return is_team_member != null && is_team_member.Func<long, bool>(id);
		}

		public static bool IsGuildMember(long id)
		{
			ensure_lua();
			return is_guild_member != null && is_guild_member.Func<long, bool>(id);
		}

		public static bool IsRedName(long id)
		{
			ensure_lua();
			return is_red_name != null && is_red_name.Func<long, bool>(id);
		}
	}
}
