using System;

namespace game.mono.data
{
    /// <summary>
    /// Lengths of the parts of a hit animation, in seconds.
    /// </summary>
    [Serializable]
    public struct HitAnimationTime
    {
        public float begin;
        public float mid;
        public float end;
        public float back;

        public static HitAnimationTime Default => new HitAnimationTime { begin = 0.1f, mid = 0.2f, end = 0.3f, back = 0.3f };
    }
}
