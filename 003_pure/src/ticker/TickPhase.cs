/*
 * Names the tick phases: the regular update, the late update and the AI update.
 */
namespace pure.ticker {
    public enum TickPhase {
        Update,
        LateUpdate,
        AIUpdate
    }
}
