// Stand-in for the Unity engine: Time, advanced by the stand-in's frame loop (UnityEngine.StandIn.Player.RunFrame).
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        private static float s_DeltaTime, s_UnscaledDeltaTime;
        internal static bool s_InFixed;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_DeltaTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// Counts from the first use of this class, unlike Unity, which counts from the start of
        /// the player.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_Clock.Elapsed.TotalSeconds;

        internal static void Advance(float dt)
        {
            frameCount++;
            s_UnscaledDeltaTime = dt;
            s_DeltaTime = System.Math.Min(dt, maximumDeltaTime) * timeScale;
            time += s_DeltaTime;
            unscaledTime += dt;
        }
    }
}
