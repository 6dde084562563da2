/*
 * Holds temporary time scales, each with a scale and an expiry time. Update drops the expired
 * entries and applies the smallest remaining scale to Unity's Time.timeScale, or 1 when none
 * remain.
 */
using System.Collections.Generic;
using UnityEngine;

namespace pure.ticker
{
    public struct TimeScalar
    {
        private static List<TimeScalar> s_timescalar = new List<TimeScalar>();

        public static float timeScale { get; private set; } = 1f;

        public float scalar;
        public double duetime;

        public static void Add(TimeScalar scalar)
        {
            s_timescalar.Add(scalar);

            Update(SystemTime.GetTime());
        }

        public static void Update(double now)
        {
            float ret = 1f;
            // Iterates backwards so that RemoveAt doesn't shift entries not yet visited.
            for (int i = s_timescalar.Count - 1; i >= 0; i--)
            {
                var scalar = s_timescalar[i];
                if (now >= scalar.duetime)
                {
                    s_timescalar.RemoveAt(i);
                    continue;
                }

                if (scalar.scalar < ret)
                    ret = scalar.scalar;
            }

            // Writes only when the scale is off by more than 0.01, and the static timeScale
            // changes only then.
            if (Mathf.Abs(Time.timeScale - ret) > 0.01)
            {
                Time.timeScale = ret;

                timeScale = ret;
            }
        }
    }
}
