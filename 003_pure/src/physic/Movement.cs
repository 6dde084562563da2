/*
 * Gives the two movement kinds, Run and Jump.
 */
namespace pure.physic {
    public enum Movement {
        Run,
        Jump
    }
}
