// Stands in for XLua's core: LuaBase, a C# handle (registry reference) on a Lua value.
using System;
using KeraLua;

namespace XLua
{
    public abstract class LuaBase : IDisposable
    {
        protected bool disposed;
        public readonly int luaReference;
        public readonly LuaEnv luaEnv;

        protected LuaBase(int reference, LuaEnv luaenv)
        {
            luaReference = reference;
            luaEnv = luaenv;
        }

        ~LuaBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the reference: at once when called from C# code, through the env's queue (drained by
        /// Tick) when called by the finalizer thread.
        /// </summary>
        public virtual void Dispose(bool disposeManagedResources)
        {
            if (disposed)
                return;
            disposed = true;
            if (luaEnv == null || luaEnv.disposed || luaReference == 0)
                return;
            if (disposeManagedResources)
                luaEnv.state.Unref(LuaRegistry.Index, luaReference);
            else
                luaEnv.equeueGCAction(luaReference);
        }

        /// <summary>True while the handle can still be used.</summary>
        public static implicit operator bool(LuaBase o)
        {
            return !ReferenceEquals(o, null) && !o.disposed && !o.luaEnv.disposed;
        }

        internal virtual void push(IntPtr L)
        {
            LuaDLL.Lua.lua_getref(L, luaReference);
        }

        /// <summary>Two handles are equal when they refer to the same Lua value.</summary>
        public override bool Equals(object o)
        {
            if (!(o is LuaBase other) || other.luaEnv != luaEnv)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            if (luaEnv.disposed)
                return false;
            var l = luaEnv.state;
            l.RawGetInteger(LuaRegistry.Index, luaReference);
            l.RawGetInteger(LuaRegistry.Index, other.luaReference);
            bool eq = l.RawEqual(-1, -2);
            l.Pop(2);
            return eq;
        }

        public override int GetHashCode()
        {
            if (luaEnv == null || luaEnv.disposed)
                return luaReference;
            var l = luaEnv.state;
            l.RawGetInteger(LuaRegistry.Index, luaReference);
            IntPtr p = l.ToPointer(-1);
            l.Pop(1);
            return p.GetHashCode();
        }
    }
}
