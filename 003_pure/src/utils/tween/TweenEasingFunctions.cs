/*
 * Easing curves for tweens and the enum that selects them. GetFunction maps an EaseType to one of
 * these methods, and TweenCore applies the result to a pass's normalised time.
 */
using System;

namespace pure.utils.tween
{
    public enum EaseType
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InSine,
        OutSine,
        InOutSine,
        InBack,
        OutBack,
        OutBounce,
    }

    /// <summary>
    /// Easing curves over normalised time: each maps 0 to 0 and 1 to 1.
    /// </summary>
    public static class TweenEasingFunctions
    {
        public static float Linear(float t) => t;

        public static float InQuad(float t) => t * t;

        public static float OutQuad(float t) => t * (2 - t);

        /// <summary>
        /// The two halves meet at 0.5: 2 * 0.25 and -1 + 3 * 0.5 both give 0.5.
        /// </summary>
        public static float InOutQuad(float t) => t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;

        public static float InCubic(float t) => t * t * t;

        public static float OutCubic(float t)
        {
            t -= 1;
            return t * t * t + 1;
        }

        /// <summary>
        /// The two halves meet at 0.5: 4 * 0.125 gives 0.5, and (-0.5) * (-1) * (-1) + 1 gives 0.5.
        /// </summary>
        public static float InOutCubic(float t) =>
            t < 0.5f ? 4 * t * t * t : (t - 1) * (2 * t - 2) * (2 * t - 2) + 1;

        public static float InSine(float t) => 1 - (float)Math.Cos(t * Math.PI / 2);

        public static float OutSine(float t) => (float)Math.Sin(t * Math.PI / 2);

        public static float InOutSine(float t) => -0.5f * ((float)Math.Cos(Math.PI * t) - 1);

        const float BACK = 1.70158f;

        /// <summary>
        /// Dips below 0 before rising: t = 0.5 gives 0.25 * (1.35079 - 1.70158), about -0.088.
        /// OutBack mirrors this and goes past 1 before settling.
        /// </summary>
        public static float InBack(float t) => t * t * ((BACK + 1) * t - BACK);

        public static float OutBack(float t)
        {
            t -= 1;
            return t * t * ((BACK + 1) * t + BACK) + 1;
        }

        public static float OutBounce(float t)
        {
            // Four parabolic arcs, each scaled by 7.5625 = 2.75 squared, so the first reaches 1 at
            // t = 1/2.75. Each later arc is centred in its interval, with its low point at 0.75,
            // 0.9375 and 0.984375. At t = 1 the last arc gives 7.5625 * (0.125/2.75)² + 0.984375 =
            // 1.
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }

        public static TweenEasingCallback GetFunction(EaseType type)
        {
            switch (type)
            {
                case EaseType.InQuad: return InQuad;
                case EaseType.OutQuad: return OutQuad;
                case EaseType.InOutQuad: return InOutQuad;
                case EaseType.InCubic: return InCubic;
                case EaseType.OutCubic: return OutCubic;
                case EaseType.InOutCubic: return InOutCubic;
                case EaseType.InSine: return InSine;
                case EaseType.OutSine: return OutSine;
                case EaseType.InOutSine: return InOutSine;
                case EaseType.InBack: return InBack;
                case EaseType.OutBack: return OutBack;
                case EaseType.OutBounce: return OutBounce;
                // Linear, and any value outside the listed cases, fall back to Linear.
                default: return Linear;
            }
        }
    }
}
