/*
 * Gives the two processing modes, Normal and Quick, that are read through IBehaviorInput.mode.
 */
namespace pure.behavior {
    public enum ProcessMode {
        Normal,
        Quick
    }
}
