/*
 * Exposes the static members of game.ai.machine.HostTaskManager to Lua scripts through xLua.
 * __Register builds the Lua-side class table for one Lua state, binds fifteen static function
 * names to the callbacks below, and makes construction from Lua fail. Each callback finds the
 * ObjectTranslator tied to the calling state and reads its arguments off the Lua stack. It then
 * picks an overload by argument count and Lua types, calls the matching static method, and returns
 * how many results it pushed. A C# exception inside any callback is turned into a Lua error
 * instead of escaping into the native Lua runtime.
 */
using System;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
namespace XLua.CSObjectWrap
{
    /// <summary>
    /// Holds no fields. Every member is static and works only through the Lua state pointer it is
    /// given, so the same wrapper serves any number of Lua states.
    /// </summary>
    public class gameaimachineHostTaskManagerWrap
    {
        /// <summary>
        /// Must run against a Lua state before scripts there can reach HostTaskManager. It fills
        /// the instance side and then the class side, each inside the Begin/End pair the
        /// registration helpers expect.
        /// </summary>
        public static void __Register(RealStatePtr L)
        {
		    // The translator is looked up per state, so each Lua state keeps its own mapping
		    // between Lua values and C# objects.
		    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(game.ai.machine.HostTaskManager);
            // All four counts are zero because no instance methods, getters or setters are
            // exposed; only the static functions registered below are reachable from Lua.
            Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0);
			
			
            // Closes the empty instance registration opened above. It comes before the class
            // registration starts.
            Utils.EndObjectRegister(type, L, translator, null, null,
                null, null, null);

            // __CreateInstance is installed as the constructor for the class table. The trailing
            // zeros mean no static getters or setters are registered.
            Utils.BeginClassRegister(type, L, __CreateInstance, 16, 0, 0);
            // Every name is bound at CLS_IDX, the class table, so Lua calls these as static
            // functions with dot syntax and no self argument. The string alone sets the Lua-facing
            // name, so changing it breaks scripts but not C# callers.
            Utils.RegisterFunc(L, Utils.CLS_IDX, "GetQueue", _m_GetQueue_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "ClearTask", _m_ClearTask_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "MarkManual", _m_MarkManual_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "GotoScene", _m_GotoScene_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "GotoRegion", _m_GotoRegion_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "GotoRandomRegion", _m_GotoRandomRegion_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "GotoStation", _m_GotoStation_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "GotoEntity", _m_GotoEntity_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "GotoEntityInstance", _m_GotoEntityInstance_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "GotoAnyMonster", _m_GotoAnyMonster_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "GotoNpcRegion", _m_GotoNpcRegion_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "GotoGroup", _m_GotoGroup_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "GotoPosition", _m_GotoPosition_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "LockNpc", _m_LockNpc_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "LockNpcInstance", _m_LockNpcInstance_xlua_st_);
            
			// Closes the class registration begun above and must follow all of the RegisterFunc
			// calls.
			Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// The attribute marks the method as a native callback, so it can be handed to the Lua
        /// runtime as a function pointer when code is compiled ahead of time. The same attribute is
        /// on every callback below.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            // Any attempt to construct the type from Lua ends in this Lua error, so scripts can
            // only use the static functions.
            return LuaDLL.Lua.luaL_error(L, "game.ai.machine.HostTaskManager does not have a constructor!");
        }
        
        
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_GetQueue_xlua_st_(RealStatePtr L)
        {
            try {
            
			    // The translator is needed here only to push the managed queue back, because a
			    // Queue has no primitive Lua form.
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                
                
                // Any arguments passed from Lua are ignored, since the stack is never read.
                System.Collections.Generic.Queue<game.ai.machine.HostTask> gen_ret = game.ai.machine.HostTaskManager.GetQueue(  );
                translator.Push(L, gen_ret);
                    
                
                
                
                // Returning 1 tells Lua that one result, the queue pushed above, is on the stack.
                return 1;
            } catch(System.Exception gen_e) {
                // The Lua error text is "c# exception:" followed by the exception's string form,
                // which includes its type, message and stack trace. Every callback below ends the
                // same way.
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_ClearTask_xlua_st_(RealStatePtr L)
        {
            try {
            
                
                
                
                {
                    // No arguments are read and no translator is needed. Extra arguments from Lua
                    // are silently ignored.
                    game.ai.machine.HostTaskManager.ClearTask(  );
                    
                    
                    
                    // Zero results, so the Lua caller receives nothing.
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_MarkManual_xlua_st_(RealStatePtr L)
        {
            try {
            
                
                
                
                {
                    // Same shape as ClearTask. Nothing is read from the stack and nothing is
                    // returned.
                    game.ai.machine.HostTaskManager.MarkManual(  );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_GotoScene_xlua_st_(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
            
            
			    // The number of values on the stack is the argument count, and it is the first
			    // test in choosing an overload.
			    int gen_param_count = LuaAPI.lua_gettop(L);
            
                // The three-argument form is tested first. It needs a number, something the
                // translator can turn into int[], and either a function or an explicit nil. For
                // example, GotoScene(1001, {10, 0, 20}, function() end) lands here.
                if(gen_param_count == 3&& (LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TNUMBER) && translator.Assignable<int[]>(L, 2) && (LuaAPI.lua_isnil(L, 3) || LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TFUNCTION))
                {
                    // The scene ID goes through a Lua integer conversion into int. The type check
                    // above only required a Lua number.
                    int sceneID = LuaAPI.xlua_tointeger(L, 1);
                    int[] scenePos = (int[])translator.GetObject(L, 2, typeof(int[]));
                    XLua.LuaFunction func = (XLua.LuaFunction)translator.GetObject(L, 3, typeof(XLua.LuaFunction));
                    
                    game.ai.machine.HostTaskManager.GotoScene( sceneID, scenePos, func );
                    
                    
                    
                    return 0;
                }
                // GotoScene(1001, {10, 0, 20}) has two arguments, so it fails the first branch on
                // count and lands here, calling the overload without a callback.
                if(gen_param_count == 2&& (LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TNUMBER) && translator.Assignable<int[]>(L, 2))
                {
                    int sceneID = LuaAPI.xlua_tointeger(L, 1);
                    int[] scenePos = (int[])translator.GetObject(L, 2, typeof(int[]));
                    
                    game.ai.machine.HostTaskManager.GotoScene( sceneID, scenePos );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // This is reached only when no branch matched, such as a string scene ID or four
            // arguments. Exceptions have already returned through the catch.
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to game.ai.machine.HostTaskManager.GotoScene!");
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_GotoRegion_xlua_st_(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
            
            
			    int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Unlike GotoScene, the ID may be a plain Lua number or an xLua int64 value,
                // because the target takes a long. lua_toint64 reads either form.
                if(gen_param_count == 2&& (LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TNUMBER || LuaAPI.lua_isint64(L, 1)) && (LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TFUNCTION))
                {
                    long regionId = LuaAPI.lua_toint64(L, 1);
                    XLua.LuaFunction func = (XLua.LuaFunction)translator.GetObject(L, 2, typeof(XLua.LuaFunction));
                    
                    game.ai.machine.HostTaskManager.GotoRegion( regionId, func );
                    
                    
                    
                    return 0;
                }
                // This is the one-argument form, with the same ID check and no callback.
                if(gen_param_count == 1&& (LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TNUMBER || LuaAPI.lua_isint64(L, 1)))
                {
                    long regionId = LuaAPI.lua_toint64(L, 1);
                    
                    game.ai.machine.HostTaskManager.GotoRegion( regionId );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached for any other count or type, for example GotoRegion("5") or GotoRegion(5,
            // 6), since a number in the second slot is neither nil nor a function.
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to game.ai.machine.HostTaskManager.GotoRegion!");
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_GotoRandomRegion_xlua_st_(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
            
            
			    int gen_param_count = LuaAPI.lua_gettop(L);
            
                // The tag follows the same long rules as the region ID in GotoRegion: a Lua number
                // or an int64 value, optionally followed by a function or nil.
                if(gen_param_count == 2&& (LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TNUMBER || LuaAPI.lua_isint64(L, 1)) && (LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TFUNCTION))
                {
                    long tag = LuaAPI.lua_toint64(L, 1);
                    XLua.LuaFunction func = (XLua.LuaFunction)translator.GetObject(L, 2, typeof(XLua.LuaFunction));
                    
                    game.ai.machine.HostTaskManager.GotoRandomRegion( tag, func );
                    
                    
                    
                    return 0;
                }
                if(gen_param_count == 1&& (LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TNUMBER || LuaAPI.lua_isint64(L, 1)))
                {
                    long tag = LuaAPI.lua_toint64(L, 1);
                    
                    game.ai.machine.HostTaskManager.GotoRandomRegion( tag );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to game.ai.machine.HostTaskManager.GotoRandomRegion!");
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_GotoStation_xlua_st_(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
            
            
			    int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Only LUA_TNUMBER is accepted because the target takes an int. An int64 userdata
                // fails this check and ends in the invalid-arguments error.
                if(gen_param_count == 2&& (LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TNUMBER) && (LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TFUNCTION))
                {
                    int path = LuaAPI.xlua_tointeger(L, 1);
                    XLua.LuaFunction func = (XLua.LuaFunction)translator.GetObject(L, 2, typeof(XLua.LuaFunction));
                    
                    game.ai.machine.HostTaskManager.GotoStation( path, func );
                    
                    
                    
                    return 0;
                }
                if(gen_param_count == 1&& (LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TNUMBER))
                {
                    int path = LuaAPI.xlua_tointeger(L, 1);
                    
                    game.ai.machine.HostTaskManager.GotoStation( path );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to game.ai.machine.HostTaskManager.GotoStation!");
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_GotoEntity_xlua_st_(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
            
            
			    int gen_param_count = LuaAPI.lua_gettop(L);
            
                // The entity ID is an int with the same number-only check as GotoStation. Compare
                // it with GotoEntityInstance below, which takes a long.
                if(gen_param_count == 2&& (LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TNUMBER) && (LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TFUNCTION))
                {
                    int entityID = LuaAPI.xlua_tointeger(L, 1);
                    XLua.LuaFunction func = (XLua.LuaFunction)translator.GetObject(L, 2, typeof(XLua.LuaFunction));
                    
                    game.ai.machine.HostTaskManager.GotoEntity( entityID, func );
                    
                    
                    
                    return 0;
                }
                if(gen_param_count == 1&& (LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TNUMBER))
                {
                    int entityID = LuaAPI.xlua_tointeger(L, 1);
                    
                    game.ai.machine.HostTaskManager.GotoEntity( entityID );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to game.ai.machine.HostTaskManager.GotoEntity!");
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_GotoEntityInstance_xlua_st_(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
            
            
			    int gen_param_count = LuaAPI.lua_gettop(L);
            
                // The ID is a long here, so both Lua numbers and int64 values pass, unlike the
                // int-based GotoEntity.
                if(gen_param_count == 2&& (LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TNUMBER || LuaAPI.lua_isint64(L, 1)) && (LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TFUNCTION))
                {
                    long gEntityID = LuaAPI.lua_toint64(L, 1);
                    XLua.LuaFunction func = (XLua.LuaFunction)translator.GetObject(L, 2, typeof(XLua.LuaFunction));
                    
                    game.ai.machine.HostTaskManager.GotoEntityInstance( gEntityID, func );
                    
                    
                    
                    return 0;
                }
                if(gen_param_count == 1&& (LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TNUMBER || LuaAPI.lua_isint64(L, 1)))
                {
                    long gEntityID = LuaAPI.lua_toint64(L, 1);
                    
                    game.ai.machine.HostTaskManager.GotoEntityInstance( gEntityID );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to game.ai.machine.HostTaskManager.GotoEntityInstance!");
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_GotoAnyMonster_xlua_st_(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
            
            
			    int gen_param_count = LuaAPI.lua_gettop(L);
            
                // The only argument is the optional callback. Calls with two or more arguments
                // match neither branch and raise the invalid-arguments error.
                if(gen_param_count == 1&& (LuaAPI.lua_isnil(L, 1) || LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TFUNCTION))
                {
                    XLua.LuaFunction func = (XLua.LuaFunction)translator.GetObject(L, 1, typeof(XLua.LuaFunction));
                    
                    game.ai.machine.HostTaskManager.GotoAnyMonster( func );
                    
                    
                    
                    return 0;
                }
                // With no arguments at all, the overload without a callback is called.
                if(gen_param_count == 0)
                {
                    
                    game.ai.machine.HostTaskManager.GotoAnyMonster(  );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to game.ai.machine.HostTaskManager.GotoAnyMonster!");
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_GotoNpcRegion_xlua_st_(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
            
            
			    int gen_param_count = LuaAPI.lua_gettop(L);
            
                // The int ID check matches GotoStation: a Lua number only, then an optional
                // function or nil.
                if(gen_param_count == 2&& (LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TNUMBER) && (LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TFUNCTION))
                {
                    int groupId = LuaAPI.xlua_tointeger(L, 1);
                    XLua.LuaFunction func = (XLua.LuaFunction)translator.GetObject(L, 2, typeof(XLua.LuaFunction));
                    
                    game.ai.machine.HostTaskManager.GotoNpcRegion( groupId, func );
                    
                    
                    
                    return 0;
                }
                if(gen_param_count == 1&& (LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TNUMBER))
                {
                    int groupId = LuaAPI.xlua_tointeger(L, 1);
                    
                    game.ai.machine.HostTaskManager.GotoNpcRegion( groupId );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to game.ai.machine.HostTaskManager.GotoNpcRegion!");
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_GotoGroup_xlua_st_(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
            
            
			    int gen_param_count = LuaAPI.lua_gettop(L);
            
                // The name may be a string or nil. A number fails the check even though Lua itself
                // could convert it, because only LUA_TSTRING is accepted.
                if(gen_param_count == 2&& (LuaAPI.lua_isnil(L, 1) || LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TSTRING) && (LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TFUNCTION))
                {
                    // This is xLua's lua_tostring, which returns a C# string.
                    string name = LuaAPI.lua_tostring(L, 1);
                    XLua.LuaFunction func = (XLua.LuaFunction)translator.GetObject(L, 2, typeof(XLua.LuaFunction));
                    
                    game.ai.machine.HostTaskManager.GotoGroup( name, func );
                    
                    
                    
                    return 0;
                }
                if(gen_param_count == 1&& (LuaAPI.lua_isnil(L, 1) || LuaAPI.lua_type(L, 1) == LuaTypes.LUA_TSTRING))
                {
                    // The one-argument form applies the same string-or-nil rule, with no callback
                    // passed.
                    string name = LuaAPI.lua_tostring(L, 1);
                    
                    game.ai.machine.HostTaskManager.GotoGroup( name );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to game.ai.machine.HostTaskManager.GotoGroup!");
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_GotoPosition_xlua_st_(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
            
            
			    int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Assignable lets the translator decide whether argument 1 can become a Vector3.
                // Get then fills toPos through its out parameter before the call.
                if(gen_param_count == 2&& translator.Assignable<UnityEngine.Vector3>(L, 1) && (LuaAPI.lua_isnil(L, 2) || LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TFUNCTION))
                {
                    UnityEngine.Vector3 toPos;translator.Get(L, 1, out toPos);
                    XLua.LuaFunction func = (XLua.LuaFunction)translator.GetObject(L, 2, typeof(XLua.LuaFunction));
                    
                    game.ai.machine.HostTaskManager.GotoPosition( toPos, func );
                    
                    
                    
                    return 0;
                }
                // The one-argument form applies the same Vector3 test, with no callback.
                if(gen_param_count == 1&& translator.Assignable<UnityEngine.Vector3>(L, 1))
                {
                    UnityEngine.Vector3 toPos;translator.Get(L, 1, out toPos);
                    
                    game.ai.machine.HostTaskManager.GotoPosition( toPos );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaDLL.Lua.luaL_error(L, "invalid arguments to game.ai.machine.HostTaskManager.GotoPosition!");
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_LockNpc_xlua_st_(RealStatePtr L)
        {
            try {
            
                
                {
                    // There is no count or type check, so argument 1 is converted with
                    // xlua_tointeger whatever it holds. Further arguments are ignored.
                    int npcID = LuaAPI.xlua_tointeger(L, 1);
                    
                    bool gen_ret = game.ai.machine.HostTaskManager.LockNpc( npcID );
                    // The bool result is pushed as a Lua boolean, and returning 1 hands it to the
                    // caller.
                    LuaAPI.lua_pushboolean(L, gen_ret);
                        
                    
                    
                    
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
        static int _m_LockNpcInstance_xlua_st_(RealStatePtr L)
        {
            try {
            
                
                {
                    // Same shape as LockNpc, but the ID is read as a long through lua_toint64, so
                    // a Lua number or an int64 value can be passed.
                    long gNpcID = LuaAPI.lua_toint64(L, 1);
                    
                    bool gen_ret = game.ai.machine.HostTaskManager.LockNpcInstance( gNpcID );
                    // The result reaches Lua as a boolean, the single value counted by the return
                    // below.
                    LuaAPI.lua_pushboolean(L, gen_ret);
                        
                    
                    
                    
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
		
		
		
		
    }
}
