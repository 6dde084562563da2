/*
 * Gives the kinds of machine parameter: Bool, Float, Int, Trigger and IntMove.
 */
namespace pure.stateMachine.machine {
    public enum CpxParameterType {
        Bool,
        Float,
        Int,
        Trigger,
        IntMove
    }
}
