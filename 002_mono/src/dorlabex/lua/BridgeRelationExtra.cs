/*
 * Forwards relation queries from C# to functions in the Lua module relation_bridge. The module
 * table and its five function handles are fetched on the first query and cached in static fields.
 * A Lua reload hook disposes and clears the table, so the next query fetches everything again.
 * Each query returns false or 0 when its Lua function handle is null.
 */
using pure.lua;
using UnityEngine;
using UnityEngine.UI;
using XLua;

namespace dorlabex.lua
{
	// ============================================
	public static class BridgeRelationExtra
	{
		private static LuaFunction get_issameside;
		private static LuaFunction get_is3v3sameside;
		private static LuaFunction get_isescortsameside;
		private static LuaFunction get_escortid;
		private static LuaFunction get_ownerid;
		private static LuaTable s_bridge;

		// ------------------------------------
		static BridgeRelationExtra()
		{
			// Removing before adding leaves a single subscription even if the handler was already
			// attached.
			LuaManager.onPreReload -= on_lua_clean;
			LuaManager.onPreReload += on_lua_clean;
		}

		// ------------------------------------
		private static void on_lua_clean()
		{

			if (s_bridge)
			{
				s_bridge.Dispose();
			}

			// Only the table is cleared; the function handles are refreshed by the next
			// ensure_lua, which runs in full because s_bridge is null.
			s_bridge = null;
		}

		// ------------------------------------
		private static void ensure_lua()
		{
			if (s_bridge)
			{
				return;
			}

			// A missing module throws instead of giving a false result, so every public query
			// throws in that case.
			if (!LuaManager.TryGet("relation_bridge", out s_bridge))
			{
				throw new System.Exception("relation_bridge.lua lost");
			}

			LuaManager.GetBridge(s_bridge, "getSameSide", out get_issameside);
			LuaManager.GetBridge(s_bridge, "getArena3v3SameSide", out get_is3v3sameside);
			LuaManager.GetBridge(s_bridge, "getEscortSameSide", out get_isescortsameside);
			LuaManager.GetBridge(s_bridge, "getEscortId", out get_escortid);
			LuaManager.GetBridge(s_bridge, "getOwnerId", out get_ownerid);
		}

		// ------------------------------------
		public static bool GetSameSide(long id)
		{
			ensure_lua();
			return get_issameside != null && get_issameside.Func<long, bool>(id);
		}

		// ------------------------------------
		public static bool Get3v3SameSide(long id)
		{
			ensure_lua();
			return get_is3v3sameside != null && get_is3v3sameside.Func<long, bool>(id);
		}

		// ------------------------------------
		public static bool GetSameEscort(long id)
		{
			ensure_lua();
			return get_isescortsameside != null && get_isescortsameside.Func<long, bool>(id);
		}

		// ------------------------------------
		public static long GetEscortId()
		{
			ensure_lua();
			return get_escortid != null ? get_escortid.Func<long>() : 0;
		}

		// ------------------------------------
		public static long GetNpcOwnerId(long id)
		{
			ensure_lua();
			return get_ownerid != null ? get_ownerid.Func<long, long>(id) : 0;
		}
	}
}
