/*
 * Runs a plot segment on an entity chosen by a TargetObject resolved against the host. OnStart
 * attaches a SceneActRunner_Actor to that entity, gives it the plot and subscribes process_next to
 * the tree runner's processNext event. The node then runs until the runner is Done. Pause, resume
 * and processNext go to the runner, and quick mode forces it to finish. on_complete removes the
 * subscription and drops the runner on completion or stop. A target that cannot be resolved, or is
 * not a model entity, logs an error.
 */
namespace game.ai.scenetree
{
    using game.ai.entity;
    using pure.behavior;
    using pure.database.tree;
    using pure.utils.debug;
    using System;
    using System.Collections.Generic;

    [TreeAttribute("scene:plotTargetActor")]
    public sealed class ScenePlot_TargetActor : SceneActBase, IDistributor
    {
        public TargetObject target;
        public bool lockHost;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            object o = null;
            Context context = base.GetContext<Context>(input);
            // Resolution fails both when TryGet returns false and when the object found is not an
            // IModelEntity.
            if (!this.target.TryGet(input.host, out o) || !(o is IModelEntity))
            {
                context.status = CompStatus.FAILURE;
                GlobalLogger.Error(string.Format("No Target find at {0} {1}", this.target.mode, this.target.id));
            }
            else
            {
                IModelEntity entity = (IModelEntity)o;
                // Locking applies only when the resolved entity is the host.
                bool l = entity.isHost && this.lockHost;
                SceneActRunner_Actor component = new SceneActRunner_Actor(input.root, this, l);
                context.runner = entity.Attach<SceneActRunner_Actor>(component);
                context.runner.SetPlot(input.plot);
                context.status = CompStatus.RUNING;
                // This subscription lasts until on_complete, which both completion and OnStop
                // reach.
                input.runner.processNext.AddListener(new Action<SceneInput, SceneOutput>(this.process_next));
            }
        }

        private void process_next(SceneInput input, SceneOutput output)
        {
            Context context = base.GetContext<Context>(input);
            if (context.runner != null)
            {
                context.runner.ProcessNext();
            }
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            Context context = base.GetContext<Context>(input);
            if (context.status == CompStatus.RUNING)
            {
                SceneActRunnerBase runner = context.runner;
                if (runner != null)
                {
                    if (input.mode == ProcessMode.Quick)
                    {
                        // Forces the runner to finish. Done is checked in the same update, so the
                        // node can complete in one step.
                        runner.QuickComplete();
                    }
                    if (runner.Done)
                    {
                        this.on_complete(input, context);
                    }
                }
                else
                {
                    // Running with no runner counts as complete.
                    context.status = CompStatus.COMPLETE;
                }
            }
            if (context.status != CompStatus.RUNING)
            {
                // A FAILURE from OnStart also returns Success, so the parent tree never sees this
                // node fail.
                return BehaviorStatus.Success;
            }
            return BehaviorStatus.Running;
        }

        protected override void OnPause(SceneInput input, SceneOutput output)
        {
            Context context = base.GetContext<Context>(input);
            if (context.runner != null)
            {
                context.runner.Pause();
            }
        }

        private void on_complete(SceneInput input, Context ctx)
        {
            if (input.runner != null)
            {
                input.runner.processNext.RemoveListener(new Action<SceneInput, SceneOutput>(this.process_next));
            }
            ctx.status = CompStatus.COMPLETE;
            // Clearing the runner turns later pause, resume and processNext calls into no-ops.
            ctx.runner = null;
        }

        protected override void OnStop(SceneInput input, SceneOutput output)
        {
            this.on_complete(input, base.GetContext<Context>(input));
        }

        protected override void OnResume(SceneInput input, SceneOutput output)
        {
            Context context = base.GetContext<Context>(input);
            if (context.runner != null)
            {
                context.runner.Resume();
            }
        }

        /// <summary>
        /// Adds the actor runner's running parts to the map. Does nothing for non-scene input or
        /// when no runner is held.
        /// </summary>
        public void FindRunning(IBehaviorInput input, Dictionary<int, TreeCore> to)
        {
            SceneInput sceneInput = input as SceneInput;
            if (sceneInput != null)
            {
                Context context = base.GetContext<Context>(sceneInput);
                if (context.runner != null)
                {
                    context.runner.CollectRunningInformation(to);
                }
            }
        }

        private class Context : BTContext
        {
            internal SceneActRunnerBase runner;

            /// <summary>
            /// Drops the runner reference when the context is reset.
            /// </summary>
            protected override void Clean()
            {
                base.Clean();
                this.runner = null;
            }
        }
    }
}
