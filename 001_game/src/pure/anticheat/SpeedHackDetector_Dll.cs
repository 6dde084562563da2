/*
 * Detects a game clock running at the wrong rate by comparing time measured with the native CPU
 * tick counter against Environment.TickCount and Unity's realtimeSinceStartup. Awake registers the
 * component with the main-thread ticker, and Tick runs a check once at least `interval` seconds of
 * native ticks have passed. Each check that finds a gap of more than half a second adds to the
 * cheat count and starts a new measuring window. When the count passes maxCheatCount, the callback
 * and the Lua "anti_cheat" handler are invoked.
 */
using System;
using game.lua;
using pure.lua;
using pure.cpp;
using pure.ticker;
using UnityEngine;

namespace pure.anticheat
{
    public abstract class SpeedHackDetector_Dll : MonoBehaviour, ITicker
    {
        /// <summary>
        /// Detection fires when the count exceeds this value, so with 3 the fourth failed check
        /// triggers it.
        /// </summary>
        public byte maxCheatCount = 3;

        /// <summary>
        /// Seconds between checks, converted to 100 ns ticks in Tick.
        /// </summary>
        public float interval = 1f;

        public Action onCheatDetectCallback;

        private byte _cheatCount;

        /// <summary>Constants for comparison</summary>

        private const long TICKS_PER_SECOND = 10000000L; // 10,000,000

        private const int THRESHOLD = 5000000;

        // 0.5 second in tick (100 nanosecond)

        private const float THRESHOLD_FLOAT = 0.5f;

        // 0.5 second as a float

        private long _prevticks;
        /// <summary>
        /// Native tick count at the start of the current window, captured in reset_detector.
        /// </summary>
        private time_count _reliable;
        /// <summary>
        /// Environment.TickCount (converted to ticks) and Unity real time, captured at the same
        /// moment as _reliable.
        /// </summary>
        private time_count _vulnerable;

        private struct time_count
        {
            internal long startTicks;
            internal float startTime;
        }

        /// <summary>
        /// Without this registration Tick is never called.
        /// </summary>
        protected void Awake()
        {
            GameTicker.mainThreadTicker.Add(this);
        }


        /// <summary>
        /// All three clocks are sampled together, so every check compares time elapsed since the
        /// same instant.
        /// </summary>
        private void reset_detector()
        {
            //  function to reset starting time
            _reliable.startTicks = get_reliable_tick();
            _vulnerable.startTicks = Environment.TickCount * TimeSpan.TicksPerMillisecond;
            _vulnerable.startTime = Time.realtimeSinceStartup;
            _prevticks = _reliable.startTicks;
        }

        public void Tick(double now)
        {
            if (!LuaManager.inited) return;
            var nowAt = get_reliable_tick();
            var diff = nowAt - _prevticks;
            // Native ticks are treated as 100 ns units; interval 1 gives 10,000,000, so a gap over
            // 20,000,000 (2 s) resets.
            long interval_cpp = (long) (interval * 1e7f);
            // A backwards step or a gap over one second past the interval (a pause or suspend)
            // starts a new window instead of counting as a cheat.
            if (diff < 0 || diff > interval_cpp + TICKS_PER_SECOND)
            {
                reset_detector();
                return;
            }

            // _prevticks stays unchanged here, so the gap keeps growing frame by frame until it
            // reaches the interval.
            if (diff < interval_cpp) return;
            if (check_tick(nowAt) || check_time(nowAt))
            {
                _cheatCount++;
                if (_cheatCount > maxCheatCount)
                {
                    on_hack_detected();
                    Debug.LogError("time hack final detection!", this);
                }
                else
                {
                    Debug.LogWarning($"time hack detection! Allow check count left: {maxCheatCount - _cheatCount}",
                        this);
                    reset_detector();
                }
            }

            // The next interval is measured from this check.
            _prevticks = nowAt;
        }

        void on_hack_detected()
        {
            onCheatDetectCallback?.Invoke();
            LuaManager.Call<int>("anti_cheat", "throw", 1);
        }

        /// <summary>
        /// Example: 10 s of native ticks against 10.6 s from TickCount gives a difference of
        /// 6,000,000, which is over THRESHOLD, so this returns true.
        /// </summary>
        bool check_tick(long tick)
        {
            long timeCurrent = tick - _reliable.startTicks;
            var timeElapsed = Environment.TickCount * TimeSpan.TicksPerMillisecond -
                              _vulnerable.startTicks;
            return (Math.Abs(timeElapsed - timeCurrent) > THRESHOLD);
        }

        bool check_time(long tick)
        {
            float timeCurrent = (tick - _reliable.startTicks) / (float) TimeSpan.TicksPerSecond;
            var timeElapsed = Time.realtimeSinceStartup - _vulnerable.startTime;
            return (Math.Abs(timeElapsed - timeCurrent) > THRESHOLD_FLOAT);
        }

        private static long get_reliable_tick()
        {
            return GameCppDll.GetCpuTick();
        }
    }
}
