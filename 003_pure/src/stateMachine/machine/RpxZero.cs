/*
 * Runtime context that adds no members to RpxContext.
 */
namespace pure.stateMachine.machine
{
    public sealed class RpxZero : RpxContext
    {
    }
}
