/*
 * Base runtime state bound to a configuration state, with shared transition checking.
 * UpdateTransition walks the state's own transitions in order, then falls back to the machine's
 * any-state. It stops at the first transition that validates and that the machine accepts.
 */
using pure.stateMachine.core;
using pure.utils.debug;
using System;
using pure.database.tree;
using pure.behavior;
using System.Collections.Generic;
using System.Text;

namespace pure.stateMachine.machine
{
    public abstract class RpxState : RpxCore
    {
        public CpxState source { get; private set; }

        public CpxTransition[] transitions => source?.transitions;

        /// <summary>
        /// Without a source the priority is -1000, so any configured priority above that outranks
        /// it.
        /// </summary>
        internal virtual int priority => source != null ? source.priority : -1000;

        internal string stateName => source != null ? source.stateName : string.Empty;

        protected virtual double currentTime => entity.time.time;

        internal RpxState SetSource(CpxState value)
        {
            source = value;
            return this;
        }


        public override void Enter()
        {
        }


        /// <summary>
        /// mode is a bit mask, so a transition is checked only if its checkMode shares a bit with
        /// it. A valid transition that the machine refuses does not end the search; later
        /// transitions and then the any-state are still tried.
        /// </summary>
        protected virtual bool UpdateTransition(double now, CpxTransition.CheckMode mode)
        {
            try
            {
                if (transitions == null) return false;
                var ctx = new TransitionContext
                {
                    now = now, control = controller, machine = machine, entity = entity, state = this
                };

                for (var i = 0; i < transitions.Length; i++)
                {
                    var trans = ctx.transtion = transitions[i];
                    if (((int) mode & (int) trans.checkMode) == 0) continue;
                    if (trans.IsValidate(ctx) && machine.ChangeState(trans.destiny, trans))
                        return true;
                }

                var tx = machine?.anyState;
                if (tx != null && tx != this)
                    if (tx.UpdateTransition(now, mode))
                        return true;

                return false;
            }
            catch (Exception ex)
            {
                GlobalLogger.Error(ex);
                // The exception is logged and reported as a taken transition, so callers skip
                // their fallbacks, such as the null change in RpxState_Action.
                return true;
            }
        }

        public override void Exit()
        {
            // Once source is cleared, priority, name and transitions read as their defaults.
            source = null;
            base.Exit();
        }


        protected CpxTransition GetTransitionAt(int index)
        {
            if (transitions == null) return null;
            var count = transitions.Length;
            if (index < 0 || index >= count) return null;
            return transitions[index];
        }

        public virtual void PrintDebug(StringBuilder sb)
        {
            sb.AppendLine(ToString());
        }

        public virtual void CollectProfileInfo(ICollection<KeyValuePair<CpxAction, IBTContext>> collection)
        {
        }
    }
}
