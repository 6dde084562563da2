/*
 * Exposes two game types, game.ai.entity.RenderPartPrefab and game.ai.entity.RenderSlot, to Lua
 * through xLua, one wrapper class per type. Each __Register looks up the WrapPusher bound to the
 * Lua state, opens an object registration for the type, and adds an __eq metamethod, instance
 * methods, getters and (for RenderSlot) setters. It then registers a constructor callback at class
 * level. Every callback reads its target from Lua stack slot 1 and its arguments from slot 2
 * onward, and reports how many values it pushed. Methods and setters that may change the target
 * write it back to slot 1 with an Update call.
 */
namespace XLua.CSObjectWrap {
    /// <summary>
    /// Wraps RenderPartPrefab for Lua. From Lua it is read-only: there are four methods and three
    /// getters, and no setters are registered.
    /// </summary>
    public class gameaientityRenderPartPrefabWrap {
        /// <summary>
        /// Must run once per Lua state before Lua code touches the type; the Begin/Register/End
        /// order below has to be kept.
        /// </summary>
        public static void __Register(System.IntPtr L) {
            WrapPusher wrapPusher;
            // The pool's translator for this state is cast to WrapPusher; the typed
            // Push/Get/Assignable helpers used throughout this class come from it.
            wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
            System.Type type = typeof(game.ai.entity.RenderPartPrefab);
            // The numbers 1, 4, 3, 0 match the registrations that follow: one __eq, four methods,
            // three getters and no setters. Keep them in step when adding or removing a
            // registration.
            Utils.BeginObjectRegister(type, L, wrapPusher, 1, 4, 3, 0, -1);
            // Lets Lua's == compare two wrapped values through the C# == operator, not by the
            // identity of the Lua objects.
            Utils.RegisterFunc(L, Utils.OBJ_META_IDX, "__eq", __EqMeta);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetHashCode", _m_GetHashCode);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Available", _m_Available);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Equals", _m_Equals);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ToString", _m_ToString);
            // Getters only: assigning color, prefab or varient from Lua has no registered handler
            // here.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "color", _g_get_color);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "prefab", _g_get_prefab);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "varient", _g_get_varient);
            
			// Closes the object registration; the five nulls leave out the optional extra
			// handlers.
			Utils.EndObjectRegister(type, L, wrapPusher, null, null,
			    null, null, null);

            // Class-level registration: __CreateInstance becomes the constructor, and no static
            // members are added before EndClassRegister.
            Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
            
			Utils.EndClassRegister(type, L, wrapPusher);
        }
        
        
        /// <summary>
        /// Picks a constructor overload from the argument count and Lua types. Slot 1 is taken by
        /// the called class, so gettop counts one more than the user's arguments. Branches are
        /// tried in order and the first match wins.
        /// </summary>
        [XLua.MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __CreateInstance(System.IntPtr L) {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                // Example: RenderPartPrefab("x", 3) gives gettop 3, a string in slot 2 and a
                // number in slot 3, so it takes this branch with _varient = 3. A nil in slot 2
                // also matches here, so the string overloads take nil before the HashCode
                // overloads are tried.
                if (XLua.LuaDLL.Lua.lua_gettop(L) == 3 && (XLua.LuaDLL.Lua.lua_isnil(L, 2) || XLua.LuaDLL.Lua.lua_type(L, 2) == XLua.LuaTypes.LUA_TSTRING) && XLua.LuaTypes.LUA_TNUMBER == XLua.LuaDLL.Lua.lua_type(L, 3))
                {
                    string _prefab = XLua.LuaDLL.Lua.lua_tostring(L, 2);
                    // The Lua number is read as an unsigned integer and then cast to uint for the
                    // constructor's second parameter.
                    uint _varient = (uint)XLua.LuaDLL.Lua.xlua_touint(L, 3);
                    
                    game.ai.entity.RenderPartPrefab gen_ret = new game.ai.entity.RenderPartPrefab(_prefab, _varient);
                    wrapPusher.Push(L, gen_ret);
                    return 1;
                }
                // One argument that is a string or nil: uses the single-argument string
                // constructor.
                if (XLua.LuaDLL.Lua.lua_gettop(L) == 2 && (XLua.LuaDLL.Lua.lua_isnil(L, 2) || XLua.LuaDLL.Lua.lua_type(L, 2) == XLua.LuaTypes.LUA_TSTRING))
                {
                    string _prefab = XLua.LuaDLL.Lua.lua_tostring(L, 2);
                    
                    game.ai.entity.RenderPartPrefab gen_ret = new game.ai.entity.RenderPartPrefab(_prefab);
                    wrapPusher.Push(L, gen_ret);
                    return 1;
                }
                // No user arguments: pushes a default-constructed value.
                if (XLua.LuaDLL.Lua.lua_gettop(L) == 1)
                {
                    
                    wrapPusher.Push(L, new game.ai.entity.RenderPartPrefab());
                    return 1;
                }
                // HashCode overloads, reached only when slot 2 is neither nil nor a string and the
                // translator can convert it to pure.utils.mathTools.HashCode.
                if (XLua.LuaDLL.Lua.lua_gettop(L) == 3 && wrapPusher.Assignable<pure.utils.mathTools.HashCode>(L, 2) && XLua.LuaTypes.LUA_TNUMBER == XLua.LuaDLL.Lua.lua_type(L, 3))
                {
                    pure.utils.mathTools.HashCode _prefab;wrapPusher.Get(L, 2, out _prefab);
                    uint _varient = (uint)XLua.LuaDLL.Lua.xlua_touint(L, 3);
                    
                    game.ai.entity.RenderPartPrefab gen_ret = new game.ai.entity.RenderPartPrefab(_prefab, _varient);
                    wrapPusher.Push(L, gen_ret);
                    return 1;
                }
                if (XLua.LuaDLL.Lua.lua_gettop(L) == 2 && wrapPusher.Assignable<pure.utils.mathTools.HashCode>(L, 2))
                {
                    // Get fills _prefab from slot 2; Assignable has already checked that the
                    // conversion applies.
                    pure.utils.mathTools.HashCode _prefab;wrapPusher.Get(L, 2, out _prefab);
                    
                    game.ai.entity.RenderPartPrefab gen_ret = new game.ai.entity.RenderPartPrefab(_prefab);
                    wrapPusher.Push(L, gen_ret);
                    return 1;
                }
            }
            catch(System.Exception gen_e) {
                // Any C# exception is turned into a Lua error carrying the exception text, so it
                // surfaces in Lua rather than escaping the native callback.
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached when no branch matched, for example a number or a table alone in slot 2, or
            // four arguments.
            return XLua.LuaDLL.Lua.luaL_error(L, "invalid arguments to game.ai.entity.RenderPartPrefab constructor!");
            
        }
        
        /// <summary>
        /// Handles == for RenderPartPrefab. Lua passes the left operand in slot 1 and the right one
        /// in slot 2.
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __EqMeta(System.IntPtr L) {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                
                // Both operands must convert to RenderPartPrefab; otherwise control falls through
                // to the error below instead of returning false.
                if(wrapPusher.Assignable<game.ai.entity.RenderPartPrefab>(L, 1) && wrapPusher.Assignable<game.ai.entity.RenderPartPrefab>(L, 2))
                {
                    game.ai.entity.RenderPartPrefab _a;wrapPusher.Get(L, 1, out _a);
                    game.ai.entity.RenderPartPrefab _b;wrapPusher.Get(L, 2, out _b);
                    
                    // The result is the C# == of the two converted values, pushed as one boolean.
                    XLua.LuaDLL.Lua.lua_pushboolean(L, _a == _b);
                    return 1;
                }
            }
            catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
            return XLua.LuaDLL.Lua.luaL_error(L, "invalid arguments to right hand of == operator, need game.ai.entity.RenderPartPrefab!");
        }
        
        
        /// <summary>
        /// Calls GetHashCode on the target and returns the int to Lua as an integer.
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_GetHashCode(System.IntPtr L)
        {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                // Get reads the target from slot 1 into gen_to_be_invoked; the block after it
                // always runs.
                game.ai.entity.RenderPartPrefab gen_to_be_invoked;wrapPusher.Get(L, 1, out gen_to_be_invoked);{
                    
                    
                        int gen_ret = gen_to_be_invoked.GetHashCode(  );
                        XLua.LuaDLL.Lua.xlua_pushinteger(L, gen_ret);

                        

                    // Writes the local back to slot 1 after the call, so any change the call made
                    // also reaches the value Lua holds when the local is a separate copy.
                    wrapPusher.Update(L, 1, gen_to_be_invoked);
                    return 1;
                }
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Returns two values to Lua: the boolean result, then the out string debug_str. In Lua:
        /// local ok, msg = p:Available().
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_Available(System.IntPtr L)
        {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                game.ai.entity.RenderPartPrefab gen_to_be_invoked;wrapPusher.Get(L, 1, out gen_to_be_invoked);{
                    string debug_str;
                    
                        bool gen_ret = gen_to_be_invoked.Available( out debug_str );
                        XLua.LuaDLL.Lua.lua_pushboolean(L, gen_ret);
                    
                        // debug_str is pushed as a string whatever the boolean result is.
                        XLua.LuaDLL.Lua.lua_pushstring(L, debug_str);
                        

                    wrapPusher.Update(L, 1, gen_to_be_invoked);
                    // 2 tells Lua that both pushed values are results.
                    return 2;
                }
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Unlike __eq, slot 2 is fetched as a plain object, so any Lua value may be passed on to
        /// Equals(object) and the type's Equals decides the outcome.
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_Equals(System.IntPtr L)
        {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                game.ai.entity.RenderPartPrefab gen_to_be_invoked;wrapPusher.Get(L, 1, out gen_to_be_invoked);{
                    object p0 = wrapPusher.GetObject(L, 2, typeof(object));
                    
                        bool gen_ret = gen_to_be_invoked.Equals( p0 );
                        XLua.LuaDLL.Lua.lua_pushboolean(L, gen_ret);
                        

                    wrapPusher.Update(L, 1, gen_to_be_invoked);
                    return 1;
                }
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Returns the C# ToString text to Lua as a string.
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_ToString(System.IntPtr L)
        {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                game.ai.entity.RenderPartPrefab gen_to_be_invoked;wrapPusher.Get(L, 1, out gen_to_be_invoked);{
                    
                    
                        string gen_ret = gen_to_be_invoked.ToString(  );
                        XLua.LuaDLL.Lua.lua_pushstring(L, gen_ret);

                        

                    wrapPusher.Update(L, 1, gen_to_be_invoked);
                    return 1;
                }
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Reads color without calling Update, since a getter does not change the target.
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_color(System.IntPtr L)
        {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                game.ai.entity.RenderPartPrefab gen_to_be_invoked;wrapPusher.Get(L, 1, out gen_to_be_invoked);{
                    
                    
                            // color is pushed through the dedicated PushUnityEngineColor helper
                            // rather than as a number, unlike RenderSlot.color below.
                            wrapPusher.PushUnityEngineColor(L, gen_to_be_invoked.color);
                        

                    
                    
                    return 1;
                }
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// prefab is read here as a string, though the constructor also accepts a HashCode for it.
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_prefab(System.IntPtr L)
        {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                game.ai.entity.RenderPartPrefab gen_to_be_invoked;wrapPusher.Get(L, 1, out gen_to_be_invoked);{
                    
                    
                            XLua.LuaDLL.Lua.lua_pushstring(L, gen_to_be_invoked.prefab);
                        

                    
                    
                    return 1;
                }
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// varient is pushed as an unsigned integer, the same kind of value the constructors read
        /// from slot 3.
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_varient(System.IntPtr L)
        {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                game.ai.entity.RenderPartPrefab gen_to_be_invoked;wrapPusher.Get(L, 1, out gen_to_be_invoked);{
                    
                    
                            XLua.LuaDLL.Lua.xlua_pushuint(L, gen_to_be_invoked.varient);
                        

                    
                    
                    return 1;
                }
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
		
		
		
		
    }
}
namespace XLua.CSObjectWrap {
    /// <summary>
    /// Wraps RenderSlot for Lua with read/write access to its five fields. It uses the translator's
    /// RenderSlot-specific push and update helpers rather than the generic Push and Update.
    /// </summary>
    public class gameaientityRenderSlotWrap {
        public static void __Register(System.IntPtr L) {
            WrapPusher wrapPusher;
            wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
            System.Type type = typeof(game.ai.entity.RenderSlot);
            // The numbers 1, 1, 5, 5 match the registrations that follow: one __eq, one method
            // (Available), five getters and five setters.
            Utils.BeginObjectRegister(type, L, wrapPusher, 1, 1, 5, 5, -1);
            Utils.RegisterFunc(L, Utils.OBJ_META_IDX, "__eq", __EqMeta);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Available", _m_Available);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "index", _g_get_index);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "display", _g_get_display);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "bone", _g_get_bone);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "color", _g_get_color);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "prefab", _g_get_prefab);
            // Each setter pairs with the getter of the same name, so a field set from Lua can be
            // read back.
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "index", _s_set_index);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "display", _s_set_display);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "bone", _s_set_bone);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "color", _s_set_color);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "prefab", _s_set_prefab);
            
			Utils.EndObjectRegister(type, L, wrapPusher, null, null,
			    null, null, null);

            // As for RenderPartPrefab, only the constructor is registered at class level.
            Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
            
			Utils.EndClassRegister(type, L, wrapPusher);
        }
        
        
        /// <summary>
        /// Two overloads. RenderSlot(n) needs a Lua number in slot 2, and RenderSlot() needs no
        /// arguments. Any other call, such as a string argument, ends in the invalid-arguments
        /// error.
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __CreateInstance(System.IntPtr L) {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                if (XLua.LuaDLL.Lua.lua_gettop(L) == 2 && XLua.LuaTypes.LUA_TNUMBER == XLua.LuaDLL.Lua.lua_type(L, 2))
                {
                    // The number is read as an integer and passed to the constructor as the int
                    // index.
                    int _index = XLua.LuaDLL.Lua.xlua_tointeger(L, 2);
                    
                    game.ai.entity.RenderSlot gen_ret = new game.ai.entity.RenderSlot(_index);
                    // Pushed with PushgameaientityRenderSlot, the type-specific helper this
                    // wrapper uses everywhere.
                    wrapPusher.PushgameaientityRenderSlot(L, gen_ret);
                    return 1;
                }
                if (XLua.LuaDLL.Lua.lua_gettop(L) == 1)
                {
                    
                    wrapPusher.PushgameaientityRenderSlot(L, new game.ai.entity.RenderSlot());
                    return 1;
                }
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached when neither overload matched.
            return XLua.LuaDLL.Lua.luaL_error(L, "invalid arguments to game.ai.entity.RenderSlot constructor!");
            
        }
        
        /// <summary>
        /// Handles Lua == for RenderSlot in the same way as the RenderPartPrefab version: both
        /// slots must convert, and the C# == decides.
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __EqMeta(System.IntPtr L) {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                
                if(wrapPusher.Assignable<game.ai.entity.RenderSlot>(L, 1) && wrapPusher.Assignable<game.ai.entity.RenderSlot>(L, 2))
                {
                    game.ai.entity.RenderSlot _a;wrapPusher.Get(L, 1, out _a);
                    game.ai.entity.RenderSlot _b;wrapPusher.Get(L, 2, out _b);
                    
                    XLua.LuaDLL.Lua.lua_pushboolean(L, _a == _b);
                    return 1;
                }
            }
            catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            
            return XLua.LuaDLL.Lua.luaL_error(L, "invalid arguments to right hand of == operator, need game.ai.entity.RenderSlot!");
        }
        
        
        /// <summary>
        /// This Available takes no out parameter and returns only a boolean, unlike
        /// RenderPartPrefab.Available.
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_Available(System.IntPtr L)
        {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                game.ai.entity.RenderSlot gen_to_be_invoked;wrapPusher.Get(L, 1, out gen_to_be_invoked);{
                    
                    
                        bool gen_ret = gen_to_be_invoked.Available(  );
                        XLua.LuaDLL.Lua.lua_pushboolean(L, gen_ret);

                        

                    // Writes the target back to slot 1 after the call, so any change made by
                    // Available is kept.
                    wrapPusher.UpdategameaientityRenderSlot(L, 1, gen_to_be_invoked);
                    return 1;
                }
                
            }
            catch(System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// index, display and bone are each pushed as a Lua integer.
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_index(System.IntPtr L)
        {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                game.ai.entity.RenderSlot gen_to_be_invoked;wrapPusher.Get(L, 1, out gen_to_be_invoked);{
                    
                    
                            XLua.LuaDLL.Lua.xlua_pushinteger(L, gen_to_be_invoked.index);
                        

                    
                    
                    return 1;
                }
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_display(System.IntPtr L)
        {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                game.ai.entity.RenderSlot gen_to_be_invoked;wrapPusher.Get(L, 1, out gen_to_be_invoked);{
                    
                    
                            XLua.LuaDLL.Lua.xlua_pushinteger(L, gen_to_be_invoked.display);
                        

                    
                    
                    return 1;
                }
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_bone(System.IntPtr L)
        {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                game.ai.entity.RenderSlot gen_to_be_invoked;wrapPusher.Get(L, 1, out gen_to_be_invoked);{
                    
                    
                            XLua.LuaDLL.Lua.xlua_pushinteger(L, gen_to_be_invoked.bone);
                        

                    
                    
                    return 1;
                }
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// On RenderSlot, color is pushed as an unsigned integer, not through a color helper.
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_color(System.IntPtr L)
        {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                game.ai.entity.RenderSlot gen_to_be_invoked;wrapPusher.Get(L, 1, out gen_to_be_invoked);{
                    
                    
                            XLua.LuaDLL.Lua.xlua_pushuint(L, gen_to_be_invoked.color);
                        

                    
                    
                    return 1;
                }
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// prefab here is a HashCode pushed through its own helper, where RenderPartPrefab.prefab
        /// is a string.
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_prefab(System.IntPtr L)
        {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                game.ai.entity.RenderSlot gen_to_be_invoked;wrapPusher.Get(L, 1, out gen_to_be_invoked);{
                    
                    
                            wrapPusher.PushpureutilsmathToolsHashCode(L, gen_to_be_invoked.prefab);
                        

                    
                    
                    return 1;
                }
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Setter for slot.index = v. The target is in slot 1, the new value in slot 2, and no
        /// value is returned to Lua.
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_index(System.IntPtr L)
        {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                game.ai.entity.RenderSlot gen_to_be_invoked;wrapPusher.Get(L, 1, out gen_to_be_invoked);
                    gen_to_be_invoked.index = XLua.LuaDLL.Lua.xlua_tointeger(L, 2);
                    
                    // Writes the changed local back to slot 1 so the assignment reaches the value
                    // Lua holds and does not stay only on the local.
                    wrapPusher.UpdategameaientityRenderSlot(L, 1, gen_to_be_invoked);
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // 0 means the setter pushes nothing back to Lua.
            return 0;
        }
        
        /// <summary>
        /// Same pattern as the index setter: reads an integer from slot 2, assigns it to display
        /// and writes the target back.
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_display(System.IntPtr L)
        {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                game.ai.entity.RenderSlot gen_to_be_invoked;wrapPusher.Get(L, 1, out gen_to_be_invoked);
                    gen_to_be_invoked.display = XLua.LuaDLL.Lua.xlua_tointeger(L, 2);
                    
                    wrapPusher.UpdategameaientityRenderSlot(L, 1, gen_to_be_invoked);
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Same pattern for bone: reads an integer from slot 2, assigns it and writes the target
        /// back.
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_bone(System.IntPtr L)
        {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                game.ai.entity.RenderSlot gen_to_be_invoked;wrapPusher.Get(L, 1, out gen_to_be_invoked);
                    gen_to_be_invoked.bone = XLua.LuaDLL.Lua.xlua_tointeger(L, 2);
                    
                    wrapPusher.UpdategameaientityRenderSlot(L, 1, gen_to_be_invoked);
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// color is read as an unsigned integer and cast to uint, matching the uint push in its
        /// getter.
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_color(System.IntPtr L)
        {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                game.ai.entity.RenderSlot gen_to_be_invoked;wrapPusher.Get(L, 1, out gen_to_be_invoked);
                    gen_to_be_invoked.color = (uint)XLua.LuaDLL.Lua.xlua_touint(L, 2);
                    
                    wrapPusher.UpdategameaientityRenderSlot(L, 1, gen_to_be_invoked);
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Setter for prefab: slot 2 is converted to HashCode through the translator, then
        /// assigned.
        /// </summary>
        [XLua.MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_prefab(System.IntPtr L)
        {
            try {
                WrapPusher wrapPusher;
                wrapPusher = XLua.ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                game.ai.entity.RenderSlot gen_to_be_invoked;wrapPusher.Get(L, 1, out gen_to_be_invoked);
                    pure.utils.mathTools.HashCode gen_value;wrapPusher.Get(L, 2, out gen_value);
				gen_to_be_invoked.prefab = gen_value;
				    
                    // As in the other setters, writes the target back so the new prefab reaches
                    // the value held by Lua.
                    wrapPusher.UpdategameaientityRenderSlot(L, 1, gen_to_be_invoked);
            } catch (System.Exception gen_e) {
                return XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
		
		
		
		
    }
}
