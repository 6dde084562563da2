/*
 * Base decorator that ticks its first child once per update and lets a subclass's Check map each
 * child result to Running, Reset or Done.
 */
using pure.behavior;
using pure.database;
using pure.stateMachine.machine;
using System;
using pure.database.tree;

namespace pure.stateMachine.builtin
{
    public abstract class CpxAct_Until : CpxAction
    {
        protected enum UntilStatus
        {
            Reset,
            Running,
            Done
        }

        protected abstract UntilStatus Check(BehaviorStatus ctx);

        #region Actions

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            // Zero children throws. More than one only logs an error, and the extra children are
            // ignored.
            if (this.numChildren == 0) throw new Exception($"the number children is {this.numChildren}");
            if(this.numChildren > 1) pure.utils.debug.GlobalLogger.Error($"number children {numChildren} > 1, only first only is working");
            this.GetContext<RpxZero>(input).status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var context = this.GetContext<RpxZero>(input);
            // Once Done, the child is not updated again and the node keeps returning its stored
            // status.
            if (context.status == CompStatus.RUNING)
            {
                var child = GetChildAt(0);
                var st    = child.Update(input, output);
                switch (Check(st))
                {
                    case UntilStatus.Running:
                        break;
                    case UntilStatus.Reset:
                        // Reset restarts the child so the next update runs it from the beginning;
                        // unlike Repeat, only one run happens per update.
                        child.Reset(input, output);
                        break;
                    case UntilStatus.Done:
                        // Done always stores COMPLETE, whatever result the child gave.
                        context.status = CompStatus.COMPLETE;
                        break;
                    default: throw new ArgumentOutOfRangeException() ;
                }
            }

            return context.status.Get();
        }

        #endregion
    }
}
