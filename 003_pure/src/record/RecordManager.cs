/*
 * Exposes to Lua a static Quit that calls Application.Quit.
 */
using pure.lua;
using UnityEngine;
using XLua;

namespace pure.record
{
    [LuaNameSpace, LuaCallCSharp]
    public class RecordManager
    {
        [LuaNameSpace]
        public static void Quit() => Application.Quit();
    }
}
