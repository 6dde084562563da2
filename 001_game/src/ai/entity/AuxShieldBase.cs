/*
 * Adapts the auxiliary interface to a light shield. SetEntity casts the entity to ILightShield,
 * which throws for any other entity type, and Enter, Exit and Tick forward to protected hooks that
 * subclasses override.
 */
using game.mono.data;
using pure.stateMachine;
using pure.utils.mathTools;

namespace game.ai.entity
{
    public abstract class AuxShieldBase : IAuxInternalTick
    {
        protected ILightShield shield { get; private set; }

        public void SetEntity(IEntity entity)
        {
            shield = (ILightShield)entity;
        }

        protected virtual void on_enter() { }
        protected virtual void on_exit() { }
        public void Enter()
        {
            on_enter();
        }

        public void Exit()
        {
            on_exit();
        }

        protected abstract void on_tick(double now);
        public void Tick(double now)
        {
            on_tick(now);
        }
    }
}
