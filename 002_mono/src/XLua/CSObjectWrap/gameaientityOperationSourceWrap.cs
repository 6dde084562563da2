/*
 * Exposes the game.ai.entity.OperationSource enum to Lua as a class table holding Scene, UI and a
 * __CastFrom function, which converts a number or a name string to the enum.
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
    public class gameaientityOperationSourceWrap 
    {
        public static void __Register(RealStatePtr L)
        {
            WrapPusher translator = ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
            System.Type type = typeof(game.ai.entity.OperationSource);
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0);
			
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);
			
			// The count of 3 is the two values plus __CastFrom.
			Utils.BeginClassRegister(type, L, null, 3, 0, 0);
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "Scene", game.ai.entity.OperationSource.Scene);
            Utils.RegisterObject(L, translator, Utils.CLS_IDX, "UI", game.ai.entity.OperationSource.UI);
            
			
			Utils.RegisterFunc(L, Utils.CLS_IDX, "__CastFrom", __CastFrom);
			
			Utils.EndClassRegister(type, L, translator);
        }
		
		
        
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int __CastFrom(RealStatePtr L)
        {
            WrapPusher translator = ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
			var lua_type = LuaAPI.lua_type(L, 1);
			// Numbers are cast without checking, so values outside Scene and UI still come back as
			// OperationSource.
			if (lua_type == LuaTypes.LUA_TNUMBER)
			{
				translator.PushgameaientityOperationSource(L, (game.ai.entity.OperationSource)LuaAPI.xlua_tointeger(L, 1));
			}
			else if(lua_type == LuaTypes.LUA_TSTRING)
			{
				// Only the exact strings "Scene" and "UI" are accepted. Any other string,
				// including a different letter case such as "ui", raises a Lua error.
				if(LuaAPI.xlua_is_eq_str(L, 1, "Scene"))
				{
					translator.PushgameaientityOperationSource(L, game.ai.entity.OperationSource.Scene);
				}
				else if(LuaAPI.xlua_is_eq_str(L, 1, "UI"))
				{
					translator.PushgameaientityOperationSource(L, game.ai.entity.OperationSource.UI);
				}
				else
				{
					return LuaAPI.luaL_error(L, "invalid string for game.ai.entity.OperationSource!");
				}
			}
			else
			{
				// nil, booleans, tables and every other non-number, non-string argument end up
				// here.
				return LuaAPI.luaL_error(L, "invalid lua type for game.ai.entity.OperationSource! Expect number or string, got + " + lua_type);
			}
            return 1;
        }
    }
}
