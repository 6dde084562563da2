/*
 * Exposes auto-fight settings held by a Lua script to C#. It also adds entity extensions that keep
 * an auto-fight centre point on the entity's runtime blackboard. Each getter first calls
 * ensure_lua, which loads the bridge table on first use and binds its functions into static
 * fields. A pre-reload hook disposes the table, so the next call binds again against the reloaded
 * script. Getters fall back to a default when their function is not bound.
 */
using UnityEngine;
using XLua;
using pure.lua;
using pure.stateMachine;
using pure.utils.mathTools;
using System;
using game.ai.entity;

namespace game.lua
{
	public static class BrigeAutoFight
	{
		const string K_AUTO_FIGHT_CENTER = "__AUTO_FIGHT_CENTER__";

		/// <summary>
		/// The key is derived once from the fixed string, so the getter and setter below always
		/// address the same blackboard slot.
		/// </summary>
		public static readonly long AUTO_FIGHT_CENTER = GUID.GetHashCode64(K_AUTO_FIGHT_CENTER);

		/// <summary>
		/// Returns false, with v left at its default, when no centre has been set on this entity's
		/// blackboard.
		/// </summary>
		public static bool GetAutoCener(this IModelEntity self, out Vector3 v)
		{
			return self.runtimeController.blackboard.TryGet(AUTO_FIGHT_CENTER, out v);
		}

		public static void SetAutoCenter(this IModelEntity self, in Vector3 v)
		{
			self.runtimeController.blackboard.Set(AUTO_FIGHT_CENTER, v);
		}

		static LuaTable s_bridge;
		static LuaFunction auto_fight_range, get_fight_back, set_auto_mode, get_display_effect, get_draw_bullet, get_auto_pickdrop;

		static BrigeAutoFight()
		{
			// Removing before adding keeps the handler subscribed only once.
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
			// Binding runs only when no table is held, which is on first use or after on_lua_clean
			// cleared it. A missing script throws instead of leaving calls unbound.
			if (!s_bridge) {
				if (!LuaManager.TryGet("auto_fight_bridge", out s_bridge))
					throw new Exception("auto_fight_bridge.lua lost");

				LuaManager.GetBridge(s_bridge, "getRange", out auto_fight_range);
				LuaManager.GetBridge(s_bridge, "setAutoMode", out set_auto_mode);
				LuaManager.GetBridge(s_bridge, "setAutoMode", out set_auto_mode);
				LuaManager.GetBridge(s_bridge, "getFightBack", out get_fight_back);
				LuaManager.GetBridge(s_bridge, "getShowBullet", out get_draw_bullet);
				LuaManager.GetBridge(s_bridge, "getAutoPickDrop", out get_auto_pickdrop);
			}
		}

		public static float GetRange()
		{
			ensure_lua();
			// If getRange is unbound the range is 8. If Lua returns 0.4 it is raised to 1, so
			// callers never get a range below 1.
			var v = auto_fight_range != null ? auto_fight_range.Func<float>() : 8.0f;
			if (v < 1.0f) v = 1.0f;
			return v;
		}

		public static void SetAutoMode(int val)
		{
			ensure_lua();
			if(set_auto_mode != null)
				set_auto_mode.Action<int>(val);
		}

		public static bool GetFightBack()
		{
			ensure_lua();
			// An unbound function and a Lua false both read as false.
			return get_fight_back != null && get_fight_back.Func<bool>();
		}

		public static bool GetDrawBullet()
		{
			ensure_lua();
			return get_draw_bullet != null && get_draw_bullet.Func<bool>();
		}

		public static bool GetAutoPickDrop()
		{
			ensure_lua();
			return get_auto_pickdrop != null && get_auto_pickdrop.Func<bool>();
		}
	}
}
