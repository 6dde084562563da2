/*
 * Abstract base for composite nodes. OnStart gets the subclass's context through get_context, runs
 * the subclass's on_start and then marks that context running. OnUpdate runs the subclass's
 * on_update and passes the result through adjust_status, which applies returnMode.
 * RpxIndexComposite stores a child index for subclasses that step through their children in order.
 */
using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.stateMachine.machine;
using System;

namespace pure.stateMachine.builtin
{
    /// <summary>
    /// 容器 组合 其他任务
    /// </summary>
    public abstract class CpxAct_Composite : CpxAction
    {
        /// <summary>
        /// 最大循环次数
        /// </summary>
        public int maxLoops;

        /// <summary>
        /// 执行逻辑之后的返回值行为模式
        /// </summary>
        public CompositionReturnMode returnMode;

        /// <summary>
        /// 动态索引记录
        /// </summary>
        public sealed class RpxIndexComposite : RpxContext
        {
            internal int index;

            protected override void Clean()
            {
                // Cleaning the context puts the index back to zero, so the next use starts at the
                // first child.
                this.index = 0;
            }
        }

        protected abstract RpxContext get_context(CpxInput input);

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var context = this.get_context(input);
            this.on_start(input, output);
            // This runs after on_start, so the context is always running when OnStart returns,
            // whatever on_start set.
            context.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return this.adjust_status(this.on_update(input, output));
        }

        protected abstract void on_start(CpxInput input, CpxOutput output);

        protected abstract BehaviorStatus on_update(CpxInput input, CpxOutput output);

        private BehaviorStatus adjust_status(BehaviorStatus st)
        {
            switch (this.returnMode)
            {
                case CompositionReturnMode.Nature: return st;
                // Running passes through unchanged, so the mode only rewrites finished results;
                // e.g. Failure becomes Success here.
                case CompositionReturnMode.AlwaysReturnSuccess: return (st == BehaviorStatus.Running) ? BehaviorStatus.Running : BehaviorStatus.Success;
                case CompositionReturnMode.AlwaysReturnFailure: return (st == BehaviorStatus.Running) ? BehaviorStatus.Running : BehaviorStatus.Failure;
                default:
                    // A returnMode outside the three handled values throws on every update.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
