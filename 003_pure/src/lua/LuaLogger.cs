/*
 * Routes xLua's log, warning and error messages to GlobalLogger, passing true as the first
 * argument.
 */
using pure.utils.debug;

namespace pure.lua
{
    public class LuaLogger : XLua.ILuaLogger
    {
        public void Log(string msg) { GlobalLogger.Log(true, msg); }
        public void LogWarning(string msg) { GlobalLogger.Warn(true, msg); }
        public void LogError(string msg) { GlobalLogger.Error(true, msg); }
    }
}
