/*
 * Calls a Lua function directly on the Lua stack with typed arguments: one helper takes five
 * arguments and returns one value, the other takes seven and discards results. Both record the
 * stack top first and restore it afterwards, and a Lua error becomes a C# exception through the
 * environment's error handler.
 */
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;

namespace game.ui
{
    internal static class LuaFunctionExtent
    {
        public static TResult Func<T1, T2, T3, T4, T5, TResult>(this LuaFunction call, T1 a1, T2 a2, T3 a3, T4 a4, T5 a5)
        {
            LuaEnv luaenv = call.luaEnv;
            System.IntPtr L = luaenv.L;
            ObjectTranslator translator = luaenv.translator;
            // The saved top lets both ThrowExceptionFromError and the finally block return the
            // stack to this height.
            int stateStack = LuaAPI.lua_gettop(L);
			// The error handler is pushed below the function so lua_pcall can call it on failure;
			// errFunc is its stack index.
			int errFunc = LuaAPI.load_error_func(L, luaenv.errorFuncRef);
            LuaAPI.lua_getref(L, call.luaReference);
            translator.PushByType<T1>(L, a1);
            translator.PushByType<T2>(L, a2);
            translator.PushByType<T3>(L, a3);
            translator.PushByType<T4>(L, a4);
            translator.PushByType<T5>(L, a5);
            
            // Five arguments and one result; a nonzero status means the Lua call raised, and the
            // exception is thrown relative to the saved top.
            if (LuaAPI.lua_pcall(L, 5, 1, errFunc) != 0)
                luaenv.ThrowExceptionFromError(stateStack);
            try
            {
                TResult ret;
                translator.Get(L, -1, out ret);
                return ret;
            }
            finally 
            {
                // Runs even if converting the result throws, so the handler and the result never
                // remain on the stack.
                LuaAPI.lua_settop(L, stateStack);
            }
        }
        
        public static void Action<T1, T2, T3, T4, T5, T6, T7>(this LuaFunction call, T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6, T7 a7)
        {
            LuaEnv luaenv = call.luaEnv;
            System.IntPtr L = luaenv.L;
            ObjectTranslator translator = luaenv.translator;
            int top = LuaAPI.lua_gettop(L);
            int errFunc = LuaAPI.load_error_func(L, luaenv.errorFuncRef);
            LuaAPI.lua_getref(L, call.luaReference);
            translator.PushByType(L, a1);
            translator.PushByType(L, a2);
            translator.PushByType(L, a3);
            translator.PushByType(L, a4);
            translator.PushByType(L, a5);
            translator.PushByType(L, a6);
            translator.PushByType(L, a7);

            if (LuaAPI.lua_pcall(L, 7, 0, errFunc) != 0)
                luaenv.ThrowExceptionFromError(top);
            LuaAPI.lua_settop(L, top);
        }
    }
}
