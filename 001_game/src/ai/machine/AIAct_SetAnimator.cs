/*
 * Writes a single animator parameter on the entity, chosen by id and parameter type, and completes
 * within OnStart.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using UnityEngine;

namespace game.ai.machine
{
    //行为.设置动画状态机
    [CpxAction("animBoolSetter")]
    public class AIAct_SetAnimator : CpxAction
    {
        //值
        public float value;

        //目标
        public AnimatorControllerParameterType type;

        //参数
        public int anim;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var model = input.GetEntity<IModelEntity>();
            var ctx = GetContext<RpxZero>(input);

            ctx.status = CompStatus.COMPLETE;

            // The one float value is passed for every parameter type; AnimatorSetJob.Call decides
            // how it is applied to bool, int, float or trigger parameters.
            AnimatorSetJob job = default;
            job.Call(model, anim, type, value);
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Failure;
        }
    }
}
