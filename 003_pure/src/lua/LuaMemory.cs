/*
 * Lua-callable wrappers around the leak checker. Start records a memory baseline of the current
 * environment. Sample and Print compare against that baseline, output a report and make the newer
 * snapshot the baseline, so each report shows growth since the previous one. Every call does
 * nothing when no environment exists, and Sample and Print log an error until Start has run.
 */
using XLua;
using UnityEngine;

namespace pure.lua
{
    public static class LuaMemory
    {
        static LuaMemoryLeakChecker.Data history;

        [LuaNameSpace]
        public static void Start()
        {
            var env = LuaManager.luaState;
            if (env != null)
                history = LuaMemoryLeakChecker.StartMemoryLeakCheck(env);
        }

        [LuaNameSpace]
        public static void Stop()
        {
            // Dropping the baseline makes Sample and Print refuse to run until Start is called
            // again.
            history = null;
        }

        [LuaNameSpace]
        public static void Sample(string file, int maxStep = 10)
        {
            var env = LuaManager.luaState;
            if (env != null)
            {
                if (history == null)
                {
                    utils.debug.GlobalLogger.Error("history is null, call start first");
                    return;
                }

                var curr = LuaMemoryLeakChecker.MemoryLeakCheck(env, history);
                // maxStep is passed through to the report, whereas Print always uses 10.
                LuaMemoryLeakChecker.SaveLeakReport(env, file, curr, maxStep);
                history = curr;
            }
        }

        [LuaNameSpace]
        public static void Print()
        {
            var env = LuaManager.luaState;
            if (env != null)
            {
                if (history == null)
                {
                    utils.debug.GlobalLogger.Error("history is null, call start first");
                    return;
                }

                var curr = LuaMemoryLeakChecker.MemoryLeakCheck(env, history);
                Debug.Log(LuaMemoryLeakChecker.MakeLeakReport(env, curr, 10));
                history = curr;
            }
        }

        [LuaNameSpace]
        public static void SetAutoGC(bool val)
        {
            LuaMemoryLeakChecker.augoGC = val;
        }

        [LuaNameSpace]
        public static void AddIgnore(string val)
        {
            LuaMemoryLeakChecker.ignores.Add(val);
        }

        [LuaNameSpace]
        public static void RemoveIgnore(string val)
        {
            LuaMemoryLeakChecker.ignores.Remove(val);
        }

        [LuaNameSpace]
        public static void SystemGC()
        {
            // Triggers a .NET garbage collection, which is separate from the Lua collector that
            // LuaManager.GC runs.
            System.GC.Collect();
        }
    }
}
