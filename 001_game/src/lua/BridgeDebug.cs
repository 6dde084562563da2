/*
 * Forwards a property log request to logProperty in the "bridge_debug" Lua table once data is
 * loaded. If the table or the function is absent, the call does nothing and the lookup is tried
 * again on the next call.
 */
using pure.database;
using pure.lua;
using System;
using UnityEngine;
using XLua;

namespace game.lua
{
    public static class BridgeDebug
    {
        static LuaFunction log_property;
        static LuaTable s_bridge;
        static BridgeDebug()
        {
            LuaManager.onPreReload -= on_lua_clean;
            LuaManager.onPreReload += on_lua_clean;
        }
        static void on_lua_clean()
        {
            s_bridge = null;
        }

        static void ensure_enviorment()
        {
            if (!s_bridge)
            {
                if (LuaManager.TryGet("bridge_debug", out s_bridge))
                {
                    LuaManager.GetBridge(s_bridge, "logProperty", out log_property);
                }
            }
        }

        public static void Log(long id, int property)
        {
            // Nothing runs until DataManager.dataReady, so no Lua lookup happens before data is
            // loaded.
            if (DataManager.dataReady)
            {
                ensure_enviorment();
                if (log_property != null)
                {
                    log_property.Action(id, property);
                }
            }
        }
    }
}
