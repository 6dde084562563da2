/*
 * Lists the inputs a behavior evaluation reads: the current time, the work data, the time scale
 * and the processing mode.
 */
using pure.utils.timeScale;

namespace pure.behavior {
    public interface IBehaviorInput {
        double now { get; }
        BtWorkData workData {get;}
        TimeScale GetTimeScale();
        ProcessMode mode { get; }
    }
}
