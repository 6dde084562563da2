/*
 * Waits until a named UI panel has been open and then closed. OnStart looks up the panel's
 * mediator and records the start time and whether the panel is already open. OnUpdate completes
 * the node once the panel has been seen open and is now inactive. If the panel never opens within
 * waitOpenDuration seconds, it is treated as already opened, so the node finishes instead of
 * waiting forever. A missing panel logs an error and completes at once.
 */
namespace game.ai.scenetree
{
    using game.mediator;
    using pure.behavior;
    using pure.database.tree;
    using pure.utils.debug;

    [TreeAttribute("scene:waitPanelClose")]
    public sealed class SceneNpc_WaitPanelClose : SceneActBase
    {
        public string panel;
        /// <summary>
        /// Seconds to wait for the panel to open, measured from OnStart.
        /// </summary>
        public float waitOpenDuration;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            Context context = base.GetContext<Context>(input);
            context.view = PanelManager.GetMediator(this.panel);
            context.startTime = input.now;
            if (context.view == null)
            {
                context.status = CompStatus.COMPLETE;
                GlobalLogger.Error("panel " + this.panel + " lost");
            }
            else
            {
                context.alreadyOpen = context.view.active;
                context.status = CompStatus.RUNING;
            }
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            Context context = base.GetContext<Context>(input);
            if (context.status == CompStatus.RUNING)
            {
                if (context.view.active)
                {
                    context.alreadyOpen = true;
                }
                // For example, with waitOpenDuration 2 and a start at 10: at 12.5 the panel has
                // never been active, so alreadyOpen is set, and the next check completes the node.
                if (!(context.alreadyOpen || context.view.active || ((input.now - context.startTime) <= this.waitOpenDuration)))
                {
                    context.alreadyOpen = true;
                }
                if (context.alreadyOpen && !context.view.active)
                {
                    context.status = CompStatus.COMPLETE;
                }
            }
            // This node never fails. It returns Success only after completion.
            if (context.status != CompStatus.COMPLETE)
            {
                return BehaviorStatus.Running;
            }
            return BehaviorStatus.Success;
        }

        private class Context : BTContext
        {
            internal bool alreadyOpen;
            internal double startTime;
            internal MediatorCore view;

            protected override void Clean()
            {
                base.Clean();
                this.view = null;
                this.alreadyOpen = false;
                this.startTime = 0.0;
            }
        }
    }
}
