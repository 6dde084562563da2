using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.stateMachine.machine;
using pure.utils.enumeration;
using pure.utils.mathTools;

namespace pure.stateMachine.builtin
{
    /// <summary>
    /// 根据  参数和 目标值 停止整个 节点下面的流程
    /// </summary>
    [CpxAction("ai:blockByParamSet")]
    public class CpxAct_BlockOnParameter : CpxAction
    {
        public long paramId;
        public float targetValue;
        public ValueCompareType compare;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            // The node completes at once when check passes at start; otherwise it stays running
            // until it does.
            this.GetContext<RpxZero>(input).status = this.check(input) ? CompStatus.COMPLETE : CompStatus.RUNING;
        }

        private bool check(CpxInput input)
        {
            // An unknown parameter id counts as a passing check, so the node completes rather
            // than blocking.
            if (!input.control.source.TryGet(this.paramId, out var param)) return true;

            switch (param.type)
            {
                case CpxParameterType.Float:
                    return input.GetParam().GetFloat(param.nameHash).Compare(this.targetValue, this.compare);
                case CpxParameterType.Int:
                case CpxParameterType.IntMove:
                    // Int parameters are read through GetFloat as well, so the comparison is
                    // always done in float.
                    return input.GetParam().GetFloat(param.nameHash).Compare(this.targetValue, this.compare);
                // Any other parameter type fails the check.
                default: return false;
            }
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var context = this.GetContext<RpxZero>(input);
            // Once check passes during an update the node completes; a completed node stays
            // completed until it restarts.
            if (context.status == CompStatus.RUNING && this.check(input)) context.status = CompStatus.COMPLETE;
            return context.status.Get();
        }

    }
}
