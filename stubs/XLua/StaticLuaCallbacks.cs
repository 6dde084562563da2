// Stands in for XLua's core: StaticLuaCallbacks with the customised logger that Lua's print and XLua's
// own messages go to, ILuaLogger and LOGLEVEL.
using System;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua
{
    public enum LOGLEVEL
    {
        NO,
        INFO,
        WARN,
        ERROR,
    }

    public interface ILuaLogger
    {
        void Log(string msg);
        void LogWarning(string msg);
        void LogError(string msg);
    }

    public partial class StaticLuaCallbacks
    {
        public static ILuaLogger logger;

        internal static void Log(LOGLEVEL level, string msg)
        {
            var log = logger;
            if (log == null)
                return;
            switch (level)
            {
                case LOGLEVEL.INFO: log.Log(msg); break;
                case LOGLEVEL.WARN: log.LogWarning(msg); break;
                case LOGLEVEL.ERROR: log.LogError(msg); break;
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
