// Stands in for XLua's core: the LuaDLL.Lua native API that the wraps and the parts call, written over
// the KeraLua package (a real Lua 5.4). The xlua_* helpers are built from what their callers expect.
using System;
using System.Runtime.InteropServices;
using System.Text;
using KeraLua;

namespace XLua
{
    public enum LuaTypes
    {
        LUA_TNONE = -1,
        LUA_TNIL = 0,
        LUA_TBOOLEAN = 1,
        LUA_TLIGHTUSERDATA = 2,
        LUA_TNUMBER = 3,
        LUA_TSTRING = 4,
        LUA_TTABLE = 5,
        LUA_TFUNCTION = 6,
        LUA_TUSERDATA = 7,
        LUA_TTHREAD = 8,
    }

    public class LuaIndexes
    {
        public static int LUA_REGISTRYINDEX = (int)LuaRegistry.Index;
    }
}

namespace XLua.LuaDLL
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int lua_CSFunction(IntPtr L);

    public static partial class Lua
    {
        internal static KeraLua.Lua S(IntPtr L) => KeraLua.Lua.FromIntPtr(L);

        public static int lua_gettop(IntPtr L) => S(L).GetTop();

        public static void lua_settop(IntPtr L, int newTop) => S(L).SetTop(newTop);

        public static void lua_pop(IntPtr L, int amount) => S(L).Pop(amount);

        public static void lua_pushvalue(IntPtr L, int idx) => S(L).PushCopy(idx);

        public static LuaTypes lua_type(IntPtr L, int idx) => (LuaTypes)S(L).Type(idx);

        public static bool lua_isnil(IntPtr L, int idx) => S(L).IsNil(idx);

        public static IntPtr lua_touserdata(IntPtr L, int idx) => S(L).ToUserData(idx);

        /// <summary>Converts a string or number in place; any other value gives null.</summary>
        public static string lua_tostring(IntPtr L, int idx) => S(L).ToString(idx, false);

        public static void lua_pushstring(IntPtr L, string str)
        {
            if (str == null)
                S(L).PushNil();
            else
                S(L).PushString(str);
        }

        public static void lua_pushboolean(IntPtr L, bool value) => S(L).PushBoolean(value);

        public static void lua_pushnumber(IntPtr L, double number) => S(L).PushNumber(number);

        public static double lua_tonumber(IntPtr L, int idx) => S(L).ToNumber(idx);

        public static void lua_pushint64(IntPtr L, long n) => S(L).PushInteger(n);

        public static bool lua_isint64(IntPtr L, int idx) => S(L).IsInteger(idx);

        public static long lua_toint64(IntPtr L, int idx)
        {
            var l = S(L);
            if (l.IsInteger(idx))
                return l.ToInteger(idx);
            return (long)l.ToNumber(idx);
        }

        public static void xlua_pushinteger(IntPtr L, int n) => S(L).PushInteger(n);

        public static int xlua_tointeger(IntPtr L, int idx) => (int)lua_toint64(L, idx);

        public static void xlua_pushuint(IntPtr L, uint n) => S(L).PushInteger(n);

        public static uint xlua_touint(IntPtr L, int idx) => (uint)lua_toint64(L, idx);

        /// <summary>True when the value at idx is a string equal to str.</summary>
        public static bool xlua_is_eq_str(IntPtr L, int idx, string str)
        {
            var l = S(L);
            if (l.Type(idx) != LuaType.String)
                return false;
            return l.ToString(idx, false) == str;
        }

        public static int luaL_ref(IntPtr L, int t) => S(L).Ref((LuaRegistry)t);

        public static void lua_getref(IntPtr L, int reference) => S(L).RawGetInteger(LuaRegistry.Index, reference);

        public static void xlua_rawseti(IntPtr L, int idx, long n) => S(L).RawSetInteger(idx, n);

        /// <summary>
        /// Looks key up in the cache table held at registry[cacheRef]; on a hit the cached value is left
        /// on the stack and 1 is returned, otherwise the stack is unchanged and 0 is returned.
        /// </summary>
        public static int xlua_tryget_cachedud(IntPtr L, int key, int cacheRef)
        {
            var l = S(L);
            l.RawGetInteger(LuaRegistry.Index, cacheRef);
            if (l.Type(-1) != LuaType.Table)
            {
                l.Pop(1);
                return 0;
            }
            l.RawGetInteger(-1, key);
            if (l.Type(-1) == LuaType.Nil)
            {
                l.Pop(2);
                return 0;
            }
            l.Remove(-2);
            return 1;
        }

        /// <summary>
        /// Pushes a userdata of size bytes that holds a struct copied by value, with the metatable whose
        /// registry reference is metaRef (the type id), and returns its buffer.
        /// </summary>
        public static IntPtr xlua_pushstruct(IntPtr L, uint size, int metaRef)
        {
            var l = S(L);
            IntPtr buff = l.NewIndexedUserData((int)size, 1);
            l.PushBoolean(true);
            l.SetIndexedUserValue(-2, 1);
            l.RawGetInteger(LuaRegistry.Index, metaRef);
            l.SetMetaTable(-2);
            return buff;
        }

        /// <summary>The type id kept in the metatable of the userdata at idx, or -1.</summary>
        public static int xlua_gettypeid(IntPtr L, int idx)
        {
            var l = S(L);
            if (l.Type(idx) != LuaType.UserData || !l.GetMetaTable(idx))
                return -1;
            l.PushString(ObjectTranslator.TYPEID_KEY);
            l.RawGet(-2);
            int id = l.IsInteger(-1) ? (int)l.ToInteger(-1) : -1;
            l.Pop(2);
            return id;
        }

        /// <summary>
        /// Raises msg as a Lua error once the calling C# function returns it: the error marker and the
        /// message are pushed as that function's two results, and the Lua side of every C# function
        /// turns them into error(msg). A long jump never crosses managed frames this way.
        /// </summary>
        public static int luaL_error(IntPtr L, string msg)
        {
            var l = S(L);
            l.GetField(LuaRegistry.Index, LuaEnv.ERROR_MARK);
            l.PushString(msg ?? "");
            return 2;
        }

        public static int lua_pcall(IntPtr L, int nArgs, int nResults, int errfunc) => (int)S(L).PCall(nArgs, nResults, errfunc);

        /// <summary>Pushes the error handler held at registry[reference] and returns its stack index.</summary>
        public static int load_error_func(IntPtr L, int reference)
        {
            var l = S(L);
            l.RawGetInteger(LuaRegistry.Index, reference);
            return l.GetTop();
        }

        public static unsafe int xluaL_loadbuffer(IntPtr L, byte* buff, int size, string name)
        {
            var bytes = new byte[size];
            Marshal.Copy((IntPtr)buff, bytes, 0, size);
            return xluaL_loadbuffer(L, bytes, size, name);
        }

        public static int xluaL_loadbuffer(IntPtr L, byte[] buff, int size, string name)
        {
            if (buff.Length != size)
                Array.Resize(ref buff, size);
            return (int)S(L).LoadBuffer(buff, name);
        }

        public static unsafe bool xlua_pack_float2(IntPtr buff, int offset, float f1, float f2)
        {
            float* p = (float*)((byte*)buff + offset);
            p[0] = f1; p[1] = f2;
            return true;
        }

        public static unsafe bool xlua_unpack_float2(IntPtr buff, int offset, out float f1, out float f2)
        {
            float* p = (float*)((byte*)buff + offset);
            f1 = p[0]; f2 = p[1];
            return true;
        }

        public static unsafe bool xlua_pack_float3(IntPtr buff, int offset, float f1, float f2, float f3)
        {
            float* p = (float*)((byte*)buff + offset);
            p[0] = f1; p[1] = f2; p[2] = f3;
            return true;
        }

        public static unsafe bool xlua_unpack_float3(IntPtr buff, int offset, out float f1, out float f2, out float f3)
        {
            float* p = (float*)((byte*)buff + offset);
            f1 = p[0]; f2 = p[1]; f3 = p[2];
            return true;
        }

        public static unsafe bool xlua_pack_float4(IntPtr buff, int offset, float f1, float f2, float f3, float f4)
        {
            float* p = (float*)((byte*)buff + offset);
            p[0] = f1; p[1] = f2; p[2] = f3; p[3] = f4;
            return true;
        }

        public static unsafe bool xlua_unpack_float4(IntPtr buff, int offset, out float f1, out float f2, out float f3, out float f4)
        {
            float* p = (float*)((byte*)buff + offset);
            f1 = p[0]; f2 = p[1]; f3 = p[2]; f4 = p[3];
            return true;
        }
    }
}
