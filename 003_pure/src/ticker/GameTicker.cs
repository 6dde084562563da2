/*
 * Drives per-frame game work from TickerCenter. Start registers one ticker in the update heap and
 * one in the late heap, once and only in play mode. Each update runs the scene, main-thread and
 * scene-life heaps, then the logic step, coroutines, postCallback, the FPS average and the logger
 * release, in that order. The logic step advances a logic clock and frame counter and calls
 * logicCallback. When the configured logic rate is under 30, it catches up several logic frames
 * per update.
 */
using System;
using pure.database;
using pure.stateMachine.core;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;
using Object = UnityEngine.Object;

namespace pure.ticker
{
    public class GameTicker : pure.ticker.ITicker
    {
        public static readonly System.Random systemRandom = new System.Random();

        private static readonly GameTicker s_ticker = new GameTicker();
        private static readonly LaterTicker s_later = new LaterTicker();

        public static Action logicCallback;
        public static Action postCallback;
        public static Action lateCallback;

        public static Camera mainCamera;
        private static FpsCalculate m_fps = new FpsCalculate();
        public static long frameCount { get; private set; }
        public static bool playing { get; private set; }
        public static float averageFps { get; private set; }

        public static ConfigureData_Dll config { get; set; }

        /// <summary>
        /// These tuning values fall back to fixed defaults while no config is set.
        /// </summary>
        public static float moveSmooth => !config ? 0.06f : config.moveSmooth;
        public static float moveMaxSpeed => !config ? 300f : config.maxSpeed;

        public static float bulletSmooth => !config ? 0.06f : config.bulletSmooth;
        public static float bulletMaxSpeed => !config ? 300f : config.bulletMaxSpeed;

        public static int frameRate => !config ? 100 : config.logicFrameRate;

        /// <summary>
        /// Seconds per logic frame. It is refreshed from config on every tick and stays at 1/20
        /// until a config exists.
        /// </summary>
        private static float s_interval = 1 / 20f;

        public static readonly TickerHeap mainThreadTicker = new TickerHeap
        {
            name = "mainThreadTicker"
        };

        public static readonly TickerHeap mainThreadSceneLife = new TickerHeap
        {
            name = "mainThreadSceneLife"
        };

        public static readonly EntityTicker sceneTicker = new()
        {
            name = "sceneTicker"
        };

        public static bool paused { get; private set; }

        /// <summary>
        /// 0.05 while paused and 1 otherwise. It is separate from Unity's Time.timeScale, which
        /// Pause sets to 0.
        /// </summary>
        public static float timeScale => !paused ? 1f : 0.05f;

        public static void Start()
        {
            if (Application.isPlaying && !playing)
            {
                TickerCenter.Add(s_ticker);
                TickerCenter.LaterTick(s_later);
                playing = true;
            }
        }

        private static double s_logic_time = -1;

        private static void internal_tick(double time)
        {
            if (config)
                s_interval = 1f / config.logicFrameRate;

            sceneTicker.Execute(time);
            mainThreadTicker.Execute(time);
            mainThreadSceneLife.Execute(time);
            tick_logic(time);

            CoroutineTask.Update();

            postCallback?.Invoke();

            averageFps = m_fps.MoveNext();

            GlobalLogger.Release();
        }

        public static TimeVo GetTime()
        {
            return new TimeVo
            {
                time = s_logic_time,
                frame = frameCount
            };
        }

        public static void Pause()
        {
            if (paused)
                return;

            Time.timeScale = 0;
            paused = true;
        }

        public static void Resume()
        {
            if (!paused)
                return;

            Time.timeScale = 1;
            paused = false;
        }

        /// <summary>
        /// With a config rate under 30, the logic clock moves in fixed steps of s_interval. For
        /// example, interval 0.05, logic time 1.00 and now 1.16 give multFrame 3, so logicCallback
        /// runs three times and the logic time ends at 1.15, with the 0.01 remainder carried
        /// forward. Less than one elapsed interval returns without a frame. Otherwise the logic
        /// time follows the update time, with one logic frame per update.
        /// </summary>
        private static void tick_logic(double time)
        {
            if (paused)
                return;

            // The first logic tick anchors the logic clock to the current time.
            if (s_logic_time < 0)
                s_logic_time = time;

            if (config && config.logicFrameRate < 30)
            {
                var multFrame = (int)((time - s_logic_time) / s_interval);
                if (multFrame <= 0)
                    return;

                for (var i = 1; i < multFrame; i++)
                {
                    s_logic_time += s_interval;
                    frameCount++;
                    logicCallback?.Invoke();
                }

                s_logic_time += s_interval;
            }
            else
            {
                if (paused)
                {
                    var spentTime = time - s_logic_time;
                    spentTime *= Time.timeScale;
                    s_logic_time += spentTime;
                }
                else
                {
                    s_logic_time = time;
                }
            }

            frameCount++;
            logicCallback?.Invoke();
        }

        void ITicker.Tick(double now) => internal_tick(now);

        public static void ClearJobs()
        {
        }

        private static void internal_late_tick()
        {
            lateCallback?.Invoke();
        }

        /// <summary>
        /// Registered in TickerCenter's late heap, so lateCallback runs from LateUpdate.
        /// </summary>
        private class LaterTicker : ITicker
        {
            void ITicker.Tick(double now) => internal_late_tick();
        }
    }
}
