/*
 * Action node that does nothing and never finishes: OnStart marks it running and OnUpdate always
 * reports Running, so a parent moves on only by stopping it.
 */
using pure.behavior;
using pure.database;
using pure.stateMachine.machine;
using pure.database.tree;

namespace pure.stateMachine.builtin
{
    /// <summary>
    /// 动作节点-什么都不做
    /// </summary>
    [CpxAction("actionNothing")]
    public class CpxAct_Nothing : CpxAction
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
