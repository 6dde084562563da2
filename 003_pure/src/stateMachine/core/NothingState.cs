/*
 * Do-nothing singleton state that ignores its entity and every lifecycle call. SimpleEntity treats
 * it, like a null state, as finished.
 */
namespace pure.stateMachine.core
{
    public sealed class NothingState : IState
    {
        public static readonly NothingState Instance = new NothingState();

        public void SetEntity(IEntity value)
        {
        }

        public IEntity GetEntity()
        {
            return null;
        }

        public void Enter()
        {
        }

        public void Execute(double now)
        {
        }

        public void Exit()
        {
        }
    }
}
