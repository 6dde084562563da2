/*
 * Exposes dorlabex.ai.Action_SkillName to Lua through xLua. __Register builds the instance tables
 * (one method, three getters, three setters) and a class table whose constructor is
 * __CreateInstance. Every callback finds the WrapPusher translator for the calling Lua state and
 * reads the instance from stack slot 1. It then either runs Execute, pushes a field, or stores the
 * value from slot 2 into a field. Callbacks that change the instance hand it back to the
 * translator for slot 1 afterwards, and each one turns a C# exception into a Lua error.
 */
namespace XLua.CSObjectWrap
{
    using System;
    using XLua.LuaDLL;
    using LuaAPI = XLua.LuaDLL.Lua;

    public class dlaiAction_SkillNameWrap
    {
        public static void __Register(IntPtr L)
        {
            WrapPusher o = ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
            System.Type type = typeof(dorlabex.ai.Action_SkillName);
            // The counts 0, 1, 3, 3 agree with the registrations below: no metamethods, one method
            // (Execute), three getters and three setters. Adding or removing a registration means
            // updating these numbers too. Index -3 targets the method table, -2 the getter table
            // and -1 the setter table.
            Utils.BeginObjectRegister(type, L, o, 0, 1, 3, 3, -1);
            Utils.RegisterFunc(L, -3, "Execute", new lua_CSFunction(_m_Execute));
            Utils.RegisterFunc(L, -2, "prefab", new lua_CSFunction(_g_get_prefab));
            Utils.RegisterFunc(L, -2, "duration", new lua_CSFunction(_g_get_duration));
            Utils.RegisterFunc(L, -2, "id", new lua_CSFunction(_g_get_id));
            Utils.RegisterFunc(L, -1, "prefab", new lua_CSFunction(_s_set_prefab));
            Utils.RegisterFunc(L, -1, "duration", new lua_CSFunction(_s_set_duration));
            Utils.RegisterFunc(L, -1, "id", new lua_CSFunction(_s_set_id));

            Utils.EndObjectRegister(type, L, o, null, null, null, null, null);

            // Installs __CreateInstance as the constructor, so calling the type from Lua runs it.
            Utils.BeginClassRegister(type, L, new lua_CSFunction(__CreateInstance), 1, 0, 0);
            Utils.EndClassRegister(type, L, o);
        }

        /// <summary>
        /// The attribute lets native Lua code call back into this static method under AOT builds
        /// such as IL2CPP.
        /// </summary>
        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        private static int __CreateInstance(IntPtr L)
        {
            try
            {
                WrapPusher translator = ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                int gen_param_count = LuaAPI.lua_gettop(L);

                // A stack count of exactly one means the call carried no user arguments, and a
                // default instance is pushed. Calling T() gives a top of 1 and succeeds; T(5)
                // gives 2 and falls through to the invalid-arguments error below.
                if (gen_param_count == 1)
                {
                    translator.PushdlaiAction_SkillName(L, default(dorlabex.ai.Action_SkillName));
                    return 1;
                }
            }
            catch(Exception gen_e)
            {
                // Rethrows the C# failure as a Lua error carrying the exception text, so it is
                // reported on the Lua side.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }

            return LuaAPI.luaL_error(L, "invalid arguments to dl.ai.Action_SkillName constructor!");
        }

        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        private static int _m_Execute(IntPtr L)
        {
            try
            {
                WrapPusher translator = ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                translator.Get(L, 1, out dorlabex.ai.Action_SkillName gen_to_be_invoked);
                gen_to_be_invoked.Execute();
                // Execute may have changed the instance's fields, so it is handed back for slot 1
                // before returning.
                translator.UpdatedlaiAction_SkillName(L, 1, gen_to_be_invoked);

                // Zero results: Execute's effect reaches Lua only through the updated instance.
                return 0;
            }
            catch(Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }

        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        private static int _g_get_prefab(IntPtr L)
        {
            try
            {
                var translator = ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                translator.Get(L, 1, out dorlabex.ai.Action_SkillName gen_to_be_invoked);

                translator.PushpureutilsmathToolsHashCode(L, gen_to_be_invoked.prefab);
            }
            catch (Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }

            // One value, the field just pushed, is returned to Lua.
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        private static int _g_get_duration(IntPtr L)
        {
            try
            {
                var translator = ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                translator.Get(L, 1, out dorlabex.ai.Action_SkillName gen_to_be_invoked);

                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.duration);
            }
            catch (Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }

            return 1;
        }
        
        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        private static int _g_get_id(IntPtr L)
        {
            try
            {
                var translator = ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                translator.Get(L, 1, out dorlabex.ai.Action_SkillName gen_to_be_invoked);

                // id is pushed as a 64-bit integer, so large values keep their exact digits.
                LuaAPI.lua_pushint64(L, gen_to_be_invoked.id);
            }
            catch (Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }

            return 1;
        }
        
        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        private static int _s_set_prefab(IntPtr L)
        {
            try
            {
                WrapPusher translator = ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                translator.Get(L, 1, out dorlabex.ai.Action_SkillName gen_to_be_invoked);
                // Slot 1 holds the instance and slot 2 the new value; the translator converts slot
                // 2 into a HashCode.
                translator.Get(L, 2, out pure.utils.mathTools.HashCode gen_value);
                gen_to_be_invoked.prefab = gen_value;
                translator.UpdatedlaiAction_SkillName(L, 1, gen_to_be_invoked);
            }
            catch(Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        private static int _s_set_duration(IntPtr L)
        {
            try
            {
                WrapPusher translator = ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                translator.Get(L, 1, out dorlabex.ai.Action_SkillName gen_to_be_invoked);
                // Lua numbers arrive as double and are narrowed to float, so 0.1 is stored as the
                // nearest float, not exactly 0.1.
                float gen_value = (float)LuaAPI.lua_tonumber(L, 2);
                gen_to_be_invoked.duration = gen_value;
                translator.UpdatedlaiAction_SkillName(L, 1, gen_to_be_invoked);
            }
            catch(Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(lua_CSFunction))]
        private static int _s_set_id(IntPtr L)
        {
            try
            {
                WrapPusher translator = ObjectTranslatorPool.Instance.Find(L) as WrapPusher;
                translator.Get(L, 1, out dorlabex.ai.Action_SkillName gen_to_be_invoked);
                // Read as a 64-bit integer to match the field's long type.
                long gen_value = LuaAPI.lua_toint64(L, 2);
                gen_to_be_invoked.id = gen_value;
                translator.UpdatedlaiAction_SkillName(L, 1, gen_to_be_invoked);
            }
            catch(Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Setters return no values to Lua.
            return 0;
        }
    }
}
