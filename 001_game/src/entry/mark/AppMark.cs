/*
 * Logs login milestones: Start stamps the real time and resets to Begin, and SetPhase casts Lua's
 * number to EnterPhase and logs it with the seconds since that stamp; without Start, time counts
 * from app startup.
 */
using pure.lua;
using UnityEngine;
using XLua;

namespace game.entry.mark
{
    /// <summary>
    /// Marks the login milestones (EnterPhase) as the start runs; Lua sets the later phases.
    /// </summary>
    [LuaCallCSharp]
    [LuaNameSpace]
    public static class AppMark
    {
        private static EnterPhase s_phase = EnterPhase.Begin;
        private static float s_start;

        public static int phase => (int)s_phase;

        [LuaNameSpace]
        public static void Start()
        {
            s_start = Time.realtimeSinceStartup;
            s_phase = EnterPhase.Begin;
            EntryMonitor.Log("mark " + s_phase);
        }

        [LuaNameSpace]
        public static void SetPhase(int p)
        {
            s_phase = (EnterPhase)p;
            // Example: Start at 3.0s and SetPhase at 5.5s logs "at 2.50s".
            EntryMonitor.Log("mark " + s_phase + " at " + (Time.realtimeSinceStartup - s_start).ToString("F2") + "s");
        }
    }
}
