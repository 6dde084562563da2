/*
 * Gives Lua a version check and a completion hook for version rotation. CheckVersion returns true
 * when the given version matches the current one; otherwise it executes a reloader built with the
 * Lua table as JSON and returns false. OnRotateComplete passes the login args to the Lua callback
 * version_rotate_cb.
 */
using game.entry.mark;

using UnityEngine;
using XLua;

using pure.utils;
using pure.utils.json;
using pure.assetdb;
using pure.lang;
using pure.lua;
using System;

namespace game.entry{
    //variable set
    [LuaCallCSharp]
    [LuaNameSpaceAttribute]
    public static class VersionRotateBridge{
        const string lua_cb = "version_rotate_cb";
        [LuaNameSpace]
        public static bool CheckVersion(long version, LuaTable tb) {
            if(GameHotConst.current.version == version)
                return true;
            var v = new VersionData();
            v.version = version;
            // The reloader is executed before returning, and false tells the Lua caller that the
            // versions differ.
            EntryFactory.GetReloader(v, tb.ToJson()).Execute();
            return false;
        }
        [BlackList]
        internal static void OnRotateComplete(JsonNode jo){
            var tb = jo.ToLua();
            var f = LuaManager.GetFunction(lua_cb);
            if (f != null)
                f.Action(tb);
            else
                pure.utils.debug.GlobalLogger.Log("version_rotate_cb is nil");    
            // The phase is set whether or not the Lua callback exists.
            AppMark.SetPhase(5);
        }
    }

}
