/*
 * Describes a state bound to an entity. It is entered, executed with the current time, and then
 * exited.
 */
namespace pure.stateMachine {
    public interface IState {
        void SetEntity(IEntity value);
        IEntity GetEntity();
        void Enter();
        void Execute(double now);
        void Exit();
    }
}
