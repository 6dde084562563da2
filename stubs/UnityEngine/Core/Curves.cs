// Stand-in for the Unity engine: AnimationCurve/Keyframe (Hermite evaluation, clamped outside the keys) and
// Gradient with its colour and alpha keys (blend evaluation).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        /// <summary>
        /// Keys are a public array field, so writing an element changes the curve at once; Unity's
        /// keys property returns a copy, and a key has no weights here, unlike Unity's weighted
        /// tangents.
        /// </summary>
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = (Keyframe[])keys.Clone();
            Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
        }

        public float Evaluate(float time)
        {
            Keyframe[] k = keys;
            if (k == null || k.Length == 0) return 0f;
            // Times before the first key or after the last always give that end key's value; Unity
            // does this only under its default clamp wrap mode and also offers loop and ping-pong.
            if (k.Length == 1 || time <= k[0].time) return k[0].value;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 0;
            while (time > k[i + 1].time) i++;
            Keyframe a = k[i], b = k[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f, h10 = t3 - 2f * t2 + t, h01 = -2f * t3 + 3f * t2, h11 = t3 - t2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1
    }

    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        /// <summary>
        /// Unity's Gradient exposes alphaKeys and SetKeys; this stub offers no public way to set
        /// the alpha keys.
        /// </summary>
        private GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientMode mode { get; set; }
        public GradientColorKey[] colorKeys { get => (GradientColorKey[])m_ColorKeys.Clone(); set => m_ColorKeys = Sorted(value, k => k.time); }

        private static T[] Sorted<T>(T[] keys, Func<T, float> time)
        {
            var r = (T[])(keys ?? new T[0]).Clone();
            Array.Sort(r, (a, b) => time(a).CompareTo(time(b)));
            return r;
        }

        private float Sample<T>(T[] keys, Func<T, float> time, Func<T, float> value, float t)
        {
            if (keys.Length == 0) return 1f;
            if (t <= time(keys[0])) return value(keys[0]);
            for (int i = 0; i + 1 < keys.Length; i++)
            {
                float t0 = time(keys[i]), t1 = time(keys[i + 1]);
                if (t > t1) continue;
                if (mode == GradientMode.Fixed) return value(keys[i + 1]);
                return Mathf.Lerp(value(keys[i]), value(keys[i + 1]), t1 > t0 ? (t - t0) / (t1 - t0) : 1f);
            }
            return value(keys[keys.Length - 1]);
        }

        public Color Evaluate(float time) => new Color(
            Sample(m_ColorKeys, k => k.time, k => k.color.r, time),
            Sample(m_ColorKeys, k => k.time, k => k.color.g, time),
            Sample(m_ColorKeys, k => k.time, k => k.color.b, time),
            Sample(m_AlphaKeys, k => k.time, k => k.alpha, time));
    }
}
