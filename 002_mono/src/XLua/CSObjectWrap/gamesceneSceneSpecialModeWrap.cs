/*
 * Exposes the game.scene.SceneSpecialMode enum to Lua. __Register publishes Plot, Episode, IOLock
 * and PlotPrefix as constants on the class table, together with __CastFrom. __CastFrom accepts a
 * Lua number or a member name and pushes the matching enum value, or raises a Lua error.
 */
using System;
using XLua;
using XLua.LuaDLL;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;
    public class gamesceneSceneSpecialModeWrap 
    {
        public static void __Register(RealStatePtr L)
        {
            WrapPusher translator = ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
            System.Type type = typeof(game.scene.SceneSpecialMode);
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0);
			
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);
			
			// The class field count of 5 covers the four mode values and __CastFrom.
			Utils.BeginClassRegister(type, L, null, 5, 0, 0);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Plot", game.scene.SceneSpecialMode.Plot);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Episode", game.scene.SceneSpecialMode.Episode);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "IOLock", game.scene.SceneSpecialMode.IOLock);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "PlotPrefix", game.scene.SceneSpecialMode.PlotPrefix);
            
			
			Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
			
			Utils.EndClassRegister(type, L, translator);
        }
		
		
        
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            WrapPusher translator = ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
			var lua_type = LuaAPI.lua_type(L, 1);
			// A Lua number is converted with xlua_tointeger and cast directly, with no check that
			// it names a mode.
			if (lua_type == LuaTypes.LUA_TNUMBER)
			{
				translator.PushgamesceneSceneSpecialMode(L, (game.scene.SceneSpecialMode)LuaAPI.xlua_tointeger(L, 1));
			}
			else if(lua_type == LuaTypes.LUA_TSTRING)
			{
				// Both "Plot" and "PlotPrefix" are tested as whole strings, so "Plot" cannot match
				// "PlotPrefix" and the order of the tests does not matter.
				if(LuaAPI.xlua_is_eq_str(L, 1, "Plot"))
				{
					translator.PushgamesceneSceneSpecialMode(L, game.scene.SceneSpecialMode.Plot);
				}
				else if(LuaAPI.xlua_is_eq_str(L, 1, "Episode"))
				{
					translator.PushgamesceneSceneSpecialMode(L, game.scene.SceneSpecialMode.Episode);
				}
				else if(LuaAPI.xlua_is_eq_str(L, 1, "IOLock"))
				{
					translator.PushgamesceneSceneSpecialMode(L, game.scene.SceneSpecialMode.IOLock);
				}
				else if(LuaAPI.xlua_is_eq_str(L, 1, "PlotPrefix"))
				{
					translator.PushgamesceneSceneSpecialMode(L, game.scene.SceneSpecialMode.PlotPrefix);
				}
				else
				{
					return LuaAPI.luaL_error(L, "invalid string for game.scene.SceneSpecialMode!");
				}
			}
			else
			{
				return LuaAPI.luaL_error(L, "invalid lua type for game.scene.SceneSpecialMode! Expect number or string, got + " + lua_type);
			}
            // Returning 1 tells Lua that one result, the pushed mode, sits on the stack.
            return 1;
        }
    }
}
