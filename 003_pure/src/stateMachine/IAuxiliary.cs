/*
 * Describes an attachable helper. It is bound to an entity through SetEntity and has Enter and
 * Exit hooks.
 */
using XLua;
namespace pure.stateMachine {
    public interface IAuxiliary {
        void SetEntity(IEntity entity);
        void Enter();
        void Exit();
    }
}
