/*
 * Action node that only logs a warning on start and completes at once, so every later update
 * reports Success.
 */
using pure.behavior;
using pure.database;
using pure.stateMachine.machine;
using pure.database.tree;

namespace pure.stateMachine.builtin
{
    /// <summary>
    /// 动作节点-已弃用，仅输出警告
    /// </summary>
    [CpxAction("actionSetInited")]
    public class CpxAct_SetInited : CpxAction
    {
        /// <summary>
        /// 目标值
        /// </summary>
        public bool value;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            pure.utils.debug.GlobalLogger.Warn("CpxAct_SetInited is depreciated");
            this.GetContext<RpxZero>(input).status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
