/*
 * Runtime state that nests a whole child machine. Entering takes a pooled child, binds it to the
 * same entity and controller with this machine as its parent and the same layer, and enters it.
 * Each update ticks the child before checking this state's run transitions. Exit tears the child
 * down.
 */
namespace pure.stateMachine.machine
{
    internal sealed class RpxState_Machine : RpxState
    {
        internal RpxMachine childMachine { get; private set; }


        public override void Enter()
        {
            base.Enter();
            var src = (CpxState_Machine) source;
            childMachine = RpxMachine.Get(src.machine);
            childMachine.Set(entity, machine, controller);
            childMachine.layer = machine.layer;
            childMachine.Enter();
        }

        public override void UpdateNow(double now)
        {
            childMachine.UpdateNow(now);
            UpdateTransition(now, CpxTransition.CheckMode.Run);
        }

        public override void Exit()
        {
            if (childMachine != null)
            {
                childMachine.Exit();
                childMachine = null;
            }

            base.Exit();
        }
    }
}
