/*
 * Stays running while the follow target is usable and fails as soon as it is not. It checks once
 * in OnStart and again on every update, and it never reports Success.
 */
using UnityEngine;
using pure.behavior;
using pure.stateMachine;
using pure.stateMachine.machine;
using game.ai.entity;
using game.mono.data;
using pure.database.tree;

namespace game.ai.machine
{
    public class AIAct_AssistCheckHostMode : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            IModelEntity model = input.GetEntity<IModelEntity>();
            RpxZero ctx = GetContext<RpxZero>(input);
            ctx.status = check(model) ? CompStatus.FAILURE : CompStatus.RUNING;
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            RpxZero ctx = GetContext<RpxZero>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                if (check(input.GetEntity<IModelEntity>()))
                {
                    ctx.status = CompStatus.FAILURE;
                }
            }
            return ctx.status.Get();
        }

        /// <summary>
        /// Returns true, which means stop, when there is no follow target, when the target is
        /// disposed, or when its mode is Locked or Dead. Any other mode keeps the action running.
        /// </summary>
        private static bool check(IModelEntity model)
        {
            var me = model.targets.Get(TargetType.Follow);
            if (me == null || me.isDisposed)
            {
                return true;
            }
            switch (me.mode)
            {
                case ActionMode.Locked:
                case ActionMode.Dead:
                    return true;
                default:
                    return false;
            }
        }

    }
}
