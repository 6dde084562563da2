/*
 * Machine-wide any-state. Its transitions are tried after those of every other state, and through
 * Think when the machine needs a fallback target. It has no update of its own and returns itself
 * to its pool on exit.
 */
using System;
using pure.stateMachine.core;
using pure.utils.debug;

namespace pure.stateMachine.machine
{
    internal sealed class RpxState_Any : RpxState
    {
        public override void UpdateNow(double now)
        {
        }

        /// <summary>
        /// Returns the destination of the first transition that validates, ignoring check modes,
        /// one-way locks, self-blocking and priority.
        /// </summary>
        internal CpxState Think(double now)
        {
            var ctx = new TransitionContext
            {
                now = now, control = controller, machine = machine, entity = entity, state = this
            };
            for (var i = 0; i < transitions.Length; i++)
            {
                var trans = ctx.transtion = GetTransitionAt(i);
                if (trans == null) continue;
                if (trans.IsValidate(ctx)) return trans.destiny;
            }

            return null;
        }

        protected override bool UpdateTransition(double now, CpxTransition.CheckMode mode)
        {
            try
            {
                if (transitions == null) return false;
                var curr = machine.currentState?.source;
                var ctx = new TransitionContext {now = now, control = controller, machine = machine, entity = entity, state = this};
                for (var i = 0; i < transitions.Length; i++)
                {
                    var trans = transitions[i];
                    if (((int) mode & (int) trans.checkMode) == 0) continue;
                    // A one-way-locked transition is skipped when its destination can reach the
                    // source of the currently running state.
                    if (trans.onewayLock && trans.destiny.CanReach(curr)) continue;
                    ctx.transtion = trans;
                    if (!trans.IsValidate(ctx)) continue;
                    if (machine.ChangeState(trans.destiny, trans)) return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                GlobalLogger.Error(ex);
                // Reported as a taken transition, as in the base method.
                return true;
            }
        }

        public override void Exit()
        {
            base.Exit();
            RpxPool<RpxState_Any>.Release(this);
        }
    }
}
