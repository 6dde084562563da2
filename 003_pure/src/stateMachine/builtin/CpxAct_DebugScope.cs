/*
 * Action node that never finishes: OnStart marks its context running and OnUpdate returns Running
 * on every tick, so its parent keeps waiting until it is stopped.
 */
using pure.behavior;
using pure.database;
using pure.stateMachine.machine;
using pure.database.tree;

namespace pure.stateMachine.builtin
{
    [CpxAction("debugScope")]
    public class CpxAct_DebugScope : CpxAction
    {

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            this.GetContext<RpxZero>(input).status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Running;
        }
    }
}
