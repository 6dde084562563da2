/*
 * Describes anything that is advanced by Tick, which receives the current time as a double.
 */
namespace pure.ticker {
    public interface ITicker {
        void Tick(double now);
    }
}
