/*
 * Action node that resets the parameters from input.GetParam() on start and completes at once, so
 * every later update reports Success.
 */
using pure.behavior;
using pure.database;
using pure.stateMachine.machine;
using pure.database.tree;

namespace pure.stateMachine.builtin
{
    /// <summary>
    /// 重置控制源的 paramter
    /// </summary>
    [CpxAction("actionRewindParam")]
    public class CpxAct_RewindParameter : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            input.GetParam().Reset();
            this.GetContext<RpxZero>(input).status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
