/*
 * Gives the three results a behavior step can report: it is still running, it succeeded, or it
 * failed.
 */
namespace pure.behavior {
    public enum BehaviorStatus {
        Running,
        Success,
        Failure
    }
}
