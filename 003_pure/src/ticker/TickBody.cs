/*
 * Pairs a current time with the tick phase that is being run.
 */
namespace pure.ticker {
    public struct TickBody {
        public double now;
        public TickPhase phase;
    }
}
