/*
 * Exposes the game.ai.entity.OperationCode enum to Lua. __Register builds a class table that holds
 * each named value and a __CastFrom converter. __CastFrom turns a Lua number or name string into
 * an OperationCode and pushes it back to Lua.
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
    public class gameaientityOperationCodeWrap 
    {
        public static void __Register(RealStatePtr L)
        {
            WrapPusher translator = ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
            System.Type type = typeof(game.ai.entity.OperationCode);
			// All counts are zero because OperationCode instances expose no methods, getters or
			// setters to Lua, so the matching End call receives only nulls.
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0);
			
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);
			
			// The class field count of 6 is the five values registered below plus __CastFrom, and
			// it has to stay in step with them.
			Utils.BeginClassRegister(type, L, null, 6, 0, 0);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "None", game.ai.entity.OperationCode.None);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Move", game.ai.entity.OperationCode.Move);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Fire", game.ai.entity.OperationCode.Fire);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Locate", game.ai.entity.OperationCode.Locate);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "LocateEnd", game.ai.entity.OperationCode.LocateEnd);
            
			
			Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
			
			Utils.EndClassRegister(type, L, translator);
        }
		
		
        
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            WrapPusher translator = ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
			// Only argument 1 is read. A number is cast straight to the enum, so an integer with
			// no named member, such as 99, is still pushed as an OperationCode.
			var lua_type = LuaAPI.lua_type(L, 1);
			if (lua_type == LuaTypes.LUA_TNUMBER)
			{
				translator.PushgameaientityOperationCode(L, (game.ai.entity.OperationCode)LuaAPI.xlua_tointeger(L, 1));
			}
			else if(lua_type == LuaTypes.LUA_TSTRING)
			{
				// Names are compared exactly and in this order. A numeric string such as "1" takes
				// this branch and fails, because it equals no name.
				if(LuaAPI.xlua_is_eq_str(L, 1, "None"))
				{
					translator.PushgameaientityOperationCode(L, game.ai.entity.OperationCode.None);
				}
				else if(LuaAPI.xlua_is_eq_str(L, 1, "Move"))
				{
					translator.PushgameaientityOperationCode(L, game.ai.entity.OperationCode.Move);
				}
				else if(LuaAPI.xlua_is_eq_str(L, 1, "Fire"))
				{
					translator.PushgameaientityOperationCode(L, game.ai.entity.OperationCode.Fire);
				}
				else if(LuaAPI.xlua_is_eq_str(L, 1, "Locate"))
				{
					translator.PushgameaientityOperationCode(L, game.ai.entity.OperationCode.Locate);
				}
				else if(LuaAPI.xlua_is_eq_str(L, 1, "LocateEnd"))
				{
					translator.PushgameaientityOperationCode(L, game.ai.entity.OperationCode.LocateEnd);
				}
				else
				{
					return LuaAPI.luaL_error(L, "invalid string for game.ai.entity.OperationCode!");
				}
			}
			else
			{
				return LuaAPI.luaL_error(L, "invalid lua type for game.ai.entity.OperationCode! Expect number or string, got + " + lua_type);
			}
            // The single pushed value is the result. luaL_error raises a Lua error, so the error
            // branches do not fall through to here.
            return 1;
        }
    }
}
