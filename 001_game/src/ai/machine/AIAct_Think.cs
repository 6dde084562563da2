/*
 * Runs the entity's think collection for one phase, either once or on every update. OnStart resets
 * the collection and picks the mode. StopIfNoTree completes at once when the phase has no entry;
 * RunningIfNotTree always keeps running; Once thinks a single time and completes. While the status
 * is running, each OnUpdate thinks again using the input's current time.
 */
using System;
using game.ai.entity;
using game.ai.personality;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine
{
    //行为.决策
    [CpxAction("ai:think")]
    public class AIAct_Think : CpxAction
    {
        public ThinkPhase phase;
        public ThinkMethod method;

        #region 函数

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var model = input.GetEntity<IModelEntity>();
            var ctx = GetContext<RpxZero>(input);
            var col = model.thinkCollection;
            col.Reset();


            ctx.status = CompStatus.RUNING;
            switch (method)
            {
                case ThinkMethod.StopIfNoTree:
                    if (!col.Contains(phase))
                    {
                        ctx.status = CompStatus.COMPLETE;
                    }

                    break;
                case ThinkMethod.RunningIfNotTree:
                    break;
                case ThinkMethod.Once:
                    think(model, input.now);
                    ctx.status = CompStatus.COMPLETE;
                    break;
                default:
                    // Any method value outside the three handled cases throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void think(IModelEntity model, double now)
        {
            // Think may return nothing for this phase and time, in which case nothing is executed.
            model.thinkCollection.Think(phase, now)?.Execute(model);
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<RpxZero>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                var model = input.GetEntity<IModelEntity>();
                think(model, input.now);
            }

            return ctx.status.Get();
        }

        #endregion
    }
}
