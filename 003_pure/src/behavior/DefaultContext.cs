/*
 * A plain BTContext with no extra state, used by BehaviorTree_Root to track its own status.
 */
namespace pure.behavior
{
    public sealed class DefaultContext : BTContext
    {
    }
}
