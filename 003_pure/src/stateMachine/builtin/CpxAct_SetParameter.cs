/*
 * Action node that, on start, looks up a parameter by paramId and writes targetValue as a float
 * under its name hash. It then completes. An unknown id writes nothing, but the node still
 * completes.
 */
using pure.behavior;
using pure.database;
using pure.stateMachine.machine;
using pure.database.tree;

namespace pure.stateMachine.builtin
{
    /// <summary>
    /// 设置参数 为 目标值
    /// </summary>
    [CpxAction("paramSetter")]
    public class CpxAct_SetParameter : CpxAction
    {
        public long paramId;
        public float targetValue;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctrl = input.control;
                
            if (ctrl.source.TryGet(this.paramId, out var param))
            {
                // SetFloat is used whatever type the parameter has.
                ctrl.GetParam().SetFloat(param.nameHash, this.targetValue);
            }
            this.GetContext<RpxZero>(input).status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
