// Stands in for XLua's core: LuaFunction, a C# handle on a Lua function.
using System;
using System.Collections.Generic;

namespace XLua
{
    public class LuaFunction : LuaBase
    {
        public LuaFunction(int reference, LuaEnv luaenv) : base(reference, luaenv)
        {
        }

        // Pushes the error handler and the function; returns the stack top from before.
        int begin(out int errFunc)
        {
            IntPtr L = luaEnv.L;
            int oldTop = LuaDLL.Lua.lua_gettop(L);
            errFunc = LuaDLL.Lua.load_error_func(L, luaEnv.errorFuncRef);
            LuaDLL.Lua.lua_getref(L, luaReference);
            return oldTop;
        }

        void call(int oldTop, int errFunc, int nArgs, int nResults)
        {
            if (LuaDLL.Lua.lua_pcall(luaEnv.L, nArgs, nResults, errFunc) != 0)
                luaEnv.ThrowExceptionFromError(oldTop);
        }

        TResult result<TResult>(int oldTop)
        {
            IntPtr L = luaEnv.L;
            try
            {
                luaEnv.translator.Get(L, -1, out TResult ret);
                return ret;
            }
            finally
            {
                LuaDLL.Lua.lua_settop(L, oldTop);
            }
        }

        public void Action()
        {
            using var _ = luaEnv.luaLock.EnterScope();
            IntPtr L = luaEnv.L;
            int oldTop = begin(out int errFunc);
            call(oldTop, errFunc, 0, 0);
            LuaDLL.Lua.lua_settop(L, oldTop);
        }

        public void Action<T>(T a1)
        {
            using var _ = luaEnv.luaLock.EnterScope();
            IntPtr L = luaEnv.L;
            int oldTop = begin(out int errFunc);
            luaEnv.translator.PushByType(L, a1);
            call(oldTop, errFunc, 1, 0);
            LuaDLL.Lua.lua_settop(L, oldTop);
        }

        public void Action<T1, T2>(T1 a1, T2 a2)
        {
            using var _ = luaEnv.luaLock.EnterScope();
            IntPtr L = luaEnv.L;
            int oldTop = begin(out int errFunc);
            luaEnv.translator.PushByType(L, a1);
            luaEnv.translator.PushByType(L, a2);
            call(oldTop, errFunc, 2, 0);
            LuaDLL.Lua.lua_settop(L, oldTop);
        }

        public void Action<T1, T2, T3>(T1 a1, T2 a2, T3 a3)
        {
            using var _ = luaEnv.luaLock.EnterScope();
            IntPtr L = luaEnv.L;
            int oldTop = begin(out int errFunc);
            luaEnv.translator.PushByType(L, a1);
            luaEnv.translator.PushByType(L, a2);
            luaEnv.translator.PushByType(L, a3);
            call(oldTop, errFunc, 3, 0);
            LuaDLL.Lua.lua_settop(L, oldTop);
        }

        public void Action<T1, T2, T3, T4>(T1 a1, T2 a2, T3 a3, T4 a4)
        {
            using var _ = luaEnv.luaLock.EnterScope();
            IntPtr L = luaEnv.L;
            int oldTop = begin(out int errFunc);
            luaEnv.translator.PushByType(L, a1);
            luaEnv.translator.PushByType(L, a2);
            luaEnv.translator.PushByType(L, a3);
            luaEnv.translator.PushByType(L, a4);
            call(oldTop, errFunc, 4, 0);
            LuaDLL.Lua.lua_settop(L, oldTop);
        }

        public void Action<T1, T2, T3, T4, T5>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5)
        {
            using var _ = luaEnv.luaLock.EnterScope();
            IntPtr L = luaEnv.L;
            int oldTop = begin(out int errFunc);
            luaEnv.translator.PushByType(L, a1);
            luaEnv.translator.PushByType(L, a2);
            luaEnv.translator.PushByType(L, a3);
            luaEnv.translator.PushByType(L, a4);
            luaEnv.translator.PushByType(L, a5);
            call(oldTop, errFunc, 5, 0);
            LuaDLL.Lua.lua_settop(L, oldTop);
        }

        public void Action<T1, T2, T3, T4, T5, T6>(T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6)
        {
            using var _ = luaEnv.luaLock.EnterScope();
            IntPtr L = luaEnv.L;
            int oldTop = begin(out int errFunc);
            luaEnv.translator.PushByType(L, a1);
            luaEnv.translator.PushByType(L, a2);
            luaEnv.translator.PushByType(L, a3);
            luaEnv.translator.PushByType(L, a4);
            luaEnv.translator.PushByType(L, a5);
            luaEnv.translator.PushByType(L, a6);
            call(oldTop, errFunc, 6, 0);
            LuaDLL.Lua.lua_settop(L, oldTop);
        }

        public TResult Func<TResult>()
        {
            using var _ = luaEnv.luaLock.EnterScope();
            IntPtr L = luaEnv.L;
            int oldTop = begin(out int errFunc);
            call(oldTop, errFunc, 0, 1);
            return result<TResult>(oldTop);
        }

        public TResult Func<T, TResult>(T a1)
        {
            using var _ = luaEnv.luaLock.EnterScope();
            IntPtr L = luaEnv.L;
            int oldTop = begin(out int errFunc);
            luaEnv.translator.PushByType(L, a1);
            call(oldTop, errFunc, 1, 1);
            return result<TResult>(oldTop);
        }

        public TResult Func<T1, T2, TResult>(T1 a1, T2 a2)
        {
            using var _ = luaEnv.luaLock.EnterScope();
            IntPtr L = luaEnv.L;
            int oldTop = begin(out int errFunc);
            luaEnv.translator.PushByType(L, a1);
            luaEnv.translator.PushByType(L, a2);
            call(oldTop, errFunc, 2, 1);
            return result<TResult>(oldTop);
        }

        public TResult Func<T1, T2, T3, TResult>(T1 a1, T2 a2, T3 a3)
        {
            using var _ = luaEnv.luaLock.EnterScope();
            IntPtr L = luaEnv.L;
            int oldTop = begin(out int errFunc);
            luaEnv.translator.PushByType(L, a1);
            luaEnv.translator.PushByType(L, a2);
            luaEnv.translator.PushByType(L, a3);
            call(oldTop, errFunc, 3, 1);
            return result<TResult>(oldTop);
        }

        public TResult Func<T1, T2, T3, T4, TResult>(T1 a1, T2 a2, T3 a3, T4 a4)
        {
            using var _ = luaEnv.luaLock.EnterScope();
            IntPtr L = luaEnv.L;
            int oldTop = begin(out int errFunc);
            luaEnv.translator.PushByType(L, a1);
            luaEnv.translator.PushByType(L, a2);
            luaEnv.translator.PushByType(L, a3);
            luaEnv.translator.PushByType(L, a4);
            call(oldTop, errFunc, 4, 1);
            return result<TResult>(oldTop);
        }

        /// <summary>The function as a delegate of type T (the same delegate each time for one function).</summary>
        public T Cast<T>()
        {
            // Unlike xLua's LuaFunction.Cast, which throws InvalidOperationException when T is not
            // a delegate type, this stub has no such check and hands any T to the translator.
            IntPtr L = luaEnv.L;
            int oldTop = LuaDLL.Lua.lua_gettop(L);
            push(L);
            try
            {
                luaEnv.translator.Get(L, -1, out T ret);
                return ret;
            }
            finally
            {
                LuaDLL.Lua.lua_settop(L, oldTop);
            }
        }

        public override string ToString()
        {
            return "function :" + luaReference;
        }
    }
}
