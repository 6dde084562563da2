// Stands in for XLua's core: LuaTable, a C# handle on a Lua table.
using System;
using System.Collections.Generic;
using KeraLua;

namespace XLua
{
    public class LuaTable : LuaBase
    {
        public LuaTable(int reference, LuaEnv luaenv) : base(reference, luaenv)
        {
        }

        // Pushes t[key] (metamethods included) in protected mode; false leaves the error on top.
        bool push_value<TKey>(IntPtr L, TKey key, int errFunc)
        {
            LuaDLL.Lua.lua_getref(L, luaEnv.pgetRef);
            push(L);
            luaEnv.translator.PushByType(L, key);
            return LuaDLL.Lua.lua_pcall(L, 2, 1, errFunc) == 0;
        }

        public void Get<TKey, TValue>(TKey key, out TValue value)
        {
            using var _ = luaEnv.luaLock.EnterScope();
            IntPtr L = luaEnv.L;
            int oldTop = LuaDLL.Lua.lua_gettop(L);
            int errFunc = LuaDLL.Lua.load_error_func(L, luaEnv.errorFuncRef);
            if (!push_value(L, key, errFunc))
                luaEnv.ThrowExceptionFromError(oldTop);
            // xLua's LuaTable.Get throws InvalidCastException when the value found is nil and
            // TValue is a value type; this stub has no such check and leaves the nil to
            // translator.Get.
            try
            {
                luaEnv.translator.Get(L, -1, out value);
            }
            finally
            {
                LuaDLL.Lua.lua_settop(L, oldTop);
            }
        }

        public TValue Get<TKey, TValue>(TKey key)
        {
            Get(key, out TValue ret);
            return ret;
        }

        public TValue Get<TValue>(string key)
        {
            Get(key, out TValue ret);
            return ret;
        }

        /// <summary>False when t[key] is nil or cannot be read as TValue; value is then default.</summary>
        public bool TryGet<TKey, TValue>(TKey key, out TValue value)
        {
            using var _ = luaEnv.luaLock.EnterScope();
            IntPtr L = luaEnv.L;
            int oldTop = LuaDLL.Lua.lua_gettop(L);
            int errFunc = LuaDLL.Lua.load_error_func(L, luaEnv.errorFuncRef);
            try
            {
                if (!push_value(L, key, errFunc) || LuaDLL.Lua.lua_isnil(L, -1)
                    || !luaEnv.translator.Assignable<TValue>(L, -1))
                {
                    value = default(TValue);
                    return false;
                }
                luaEnv.translator.Get(L, -1, out value);
                return true;
            }
            finally
            {
                LuaDLL.Lua.lua_settop(L, oldTop);
            }
        }

        public void Set<TKey, TValue>(TKey key, TValue value)
        {
            using var _ = luaEnv.luaLock.EnterScope();
            IntPtr L = luaEnv.L;
            int oldTop = LuaDLL.Lua.lua_gettop(L);
            int errFunc = LuaDLL.Lua.load_error_func(L, luaEnv.errorFuncRef);
            LuaDLL.Lua.lua_getref(L, luaEnv.psetRef);
            push(L);
            luaEnv.translator.PushByType(L, key);
            luaEnv.translator.PushByType(L, value);
            if (LuaDLL.Lua.lua_pcall(L, 3, 0, errFunc) != 0)
                luaEnv.ThrowExceptionFromError(oldTop);
            LuaDLL.Lua.lua_settop(L, oldTop);
        }

        /// <summary>The raw length of the table (#t without metamethods).</summary>
        public int Length
        {
            get
            {
                var l = luaEnv.state;
                l.RawGetInteger(LuaRegistry.Index, luaReference);
                int len = (int)l.RawLen(-1);
                l.Pop(1);
                return len;
            }
        }

        /// <summary>Calls action for every pair whose key and value read as TKey and TValue.</summary>
        public void ForEach<TKey, TValue>(Action<TKey, TValue> action)
        {
            using var _ = luaEnv.luaLock.EnterScope();
            IntPtr L = luaEnv.L;
            var l = luaEnv.state;
            var translator = luaEnv.translator;
            int oldTop = l.GetTop();
            try
            {
                push(L);
                l.PushNil();
                while (l.Next(-2))
                {
                    if (translator.Assignable<TKey>(L, -2) && translator.Assignable<TValue>(L, -1))
                    {
                        translator.Get(L, -2, out TKey key);
                        translator.Get(L, -1, out TValue val);
                        action(key, val);
                    }
                    l.Pop(1);
                }
            }
            finally
            {
                l.SetTop(oldTop);
            }
        }

        /// <summary>The table read as T: an interface implemented by the table, a delegate, an array, a list, ...</summary>
        public T Cast<T>()
        {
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
            return "table :" + luaReference;
        }
    }
}
