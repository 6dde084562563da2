/*
 * Keeps clock values cached once per frame. Update is called by TickerCenter at the start of each
 * frame. It stores seconds since 1970 UTC, or Unity's unscaled time when useUnityLocalTime is set,
 * along with the delta from the last frame, a millisecond stamp, a frame counter and copies of
 * Unity's time values. Server time is stored separately through SetServerTime. The getters return
 * these cached values rather than reading the clock again.
 */
using System;
using UnityEngine;

namespace pure.ticker
{
    public static class SystemTime
    {
        public static DateTime zero => new(1970, 1, 1, 0, 0, 0);

        public static bool useUnityLocalTime = false;

        private static double get_system_time()
        {
            if (useUnityLocalTime)
                return Time.unscaledTime;
            try
            {
                var curTimeSpan = DateTime.UtcNow - zero;
                return curTimeSpan.TotalSeconds;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        private static double s_server_time = 0;
        private static float s_server_delta = 0;
        private static long s_server_stamp = 0;
        private static float s_server_bias = 1;
        public static bool applicationQuit = false;

        public static long Stamp(this DateTime d)
        {
            return (long)(d - zero).TotalSeconds;
        }

        public static double GetServerTime() => s_server_time;
        public static float GetServerDelta() => s_server_delta;
        public static long GetServerStamp() => s_server_stamp;
        public static float GetServerBias() => s_server_bias;

        /// <summary>
        /// Treats stamp as milliseconds. A TimeSpan tick is 100 ns, so stamp * 10000 ticks is stamp
        /// milliseconds.
        /// </summary>
        public static DateTime FromStamp(long stamp)
        {
            return zero + new TimeSpan(stamp * 10000);
        }


        private static double s_time = 0;
        private static float s_delta = 0;
        private static long s_time_stamp = 0;
        private static int s_frame = 0;
        public static float unityTime { get; private set; } = 0;
        public static float unityUnScaleTime { get; private set; } = 0;
        public static float unityDeltaTime { get; private set; } = 0;
        public static float timeScale { get; private set; } = 1f;

        public static double GetTime() => s_time;
        public static long GetTimeStamp() => s_time_stamp;
        public static float GetDelta() => s_delta;
        public static int GetFrame() => s_frame;

        /// <summary>
        /// The delta is the difference from the previously set server time, so on the first call it
        /// equals the whole of now. The stamp is now in milliseconds.
        /// </summary>
        public static void SetServerTime(double now, float b)
        {
            s_server_bias = b;
            s_server_delta = (float)(now - s_server_time);
            s_server_time = now;
            s_server_stamp = (long)(now * 1000);
        }

        public static void Update()
        {
            s_frame++;

            var last = s_time;
            s_time = get_system_time();
            // On the first Update, last is 0, so the delta is the whole clock value.
            s_delta = (float)(s_time - last);

            s_time_stamp = (long)(s_time * 1000);

            unityTime = Time.time;
            unityUnScaleTime = Time.unscaledTime;
            unityDeltaTime = Time.deltaTime;
            timeScale = Time.timeScale;
        }

        /// <summary>
        /// Unlike GetTimeStamp, this reads the clock on every access, from local DateTime.Now, in
        /// milliseconds.
        /// </summary>
        public static long timeStamp
        {
            get
            {
                try
                {
                    var curTimeSpan = DateTime.Now - zero;
                    return (long)curTimeSpan.TotalMilliseconds;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }
    }
}
