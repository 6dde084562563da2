/*
 * Holds a per-frame time record: the time, the frame count, the scaled and unscaled deltas, and
 * stime and sdelta.
 */
namespace pure.ticker {
    public struct TimeVo {
        public double time;
        public long frame;
        public double delta;
        public double unscaledDelta;
        public double stime;
        public double sdelta;
    }
}
