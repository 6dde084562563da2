// Stands in for XLua's core: StaticLuaCallbacks with the customised logger that Lua's print and XLua's
// own messages go to, and ILuaLogger.
using System;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua
{
    public interface ILuaLogger
    {
        void Log(string msg);
        void LogWarning(string msg);
        void LogError(string msg);
    }

    public partial class StaticLuaCallbacks
    {
        public static ILuaLogger logger;

        internal delegate bool TryArrayGet(Type type, IntPtr L, ObjectTranslator translator, object obj, int index);
        internal delegate bool TryArraySet(Type type, IntPtr L, ObjectTranslator translator, object obj, int array_idx, int obj_idx);

        // The generated typed access to arrays of the registered structs (set by XLuaRegister.Init).
        internal static TryArrayGet tryArrayGet;
        internal static TryArraySet tryArraySet;

        internal static void Log(ObjectTranslator.LOGLEVEL level, string msg)
        {
            var log = logger;
            if (log == null)
                return;
            switch (level)
            {
                case ObjectTranslator.LOGLEVEL.INFO: log.Log(msg); break;
                case ObjectTranslator.LOGLEVEL.WARN: log.LogWarning(msg); break;
                case ObjectTranslator.LOGLEVEL.ERROR: log.LogError(msg); break;
            }
        }

        // Lua's print, joined with tabs: to the logger, to the console without one.
        internal static int Print(IntPtr L)
        {
            string msg = "LUA: " + LuaAPI.lua_tostring(L, 1);
            var log = logger;
            if (log != null)
                log.Log(msg);
            else
                Console.WriteLine(msg);
            return 0;
        }
    }
}
