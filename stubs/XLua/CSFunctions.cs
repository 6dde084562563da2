// Stands in for XLua's core: how a C# function (lua_CSFunction) is handed to Lua over KeraLua.
using System;
using System.Collections.Generic;
using KeraLua;
using XLua.LuaDLL;
using KLuaFunction = KeraLua.LuaFunction;

namespace XLua
{
    internal static class CSFunctions
    {
        static readonly Dictionary<lua_CSFunction, KLuaFunction> s_thunks = new Dictionary<lua_CSFunction, KLuaFunction>();

        static KLuaFunction thunk(lua_CSFunction f)
        {
            lock (s_thunks)
            {
                if (!s_thunks.TryGetValue(f, out var t))
                {
                    t = L =>
                    {
                        try
                        {
                            return f(L);
                        }
                        catch (Exception e)
                        {
                            return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
                        }
                    };
                    s_thunks.Add(f, t);
                }
                return t;
            }
        }

        /// <summary>
        /// Pushes a Lua function that calls f. C# exceptions and luaL_error results of f come back as
        /// an error mark, which the Lua wrapper raises with error(), so Lua's long jump never passes
        /// over a managed frame.
        /// </summary>
        internal static void Push(IntPtr L, lua_CSFunction f)
        {
            var l = LuaDLL.Lua.S(L);
            l.GetField(LuaRegistry.Index, LuaEnv.CSFUNC_WRAP);
            l.PushCFunction(thunk(f));
            l.Call(1, 1);
        }
    }
}
