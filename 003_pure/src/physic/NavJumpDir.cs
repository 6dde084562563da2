/*
 * Gives the jump traversal order. Order is 0 and Reverse is 1.
 */
namespace pure.physic {
    public enum NavJumpDir {
        Order = 0,
        Reverse,
    }
}
