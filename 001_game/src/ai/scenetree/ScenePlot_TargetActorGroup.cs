/*
 * Group form of the target actor action: it resolves several TargetObjects against the host and
 * runs the same plot on each entity found, all at once. OnStart attaches one SceneActRunner_Actor
 * per entity and, if any were attached, subscribes process_next to the tree runner's processNext
 * event. Each processNext, pause and resume is then sent to every runner. The node completes when
 * no runner is still running, or at once in quick mode, and on_complete removes the subscription
 * and clears the list. Targets that cannot be resolved are logged and skipped.
 */
namespace game.ai.scenetree
{
    using game.ai.entity;
    using pure.behavior;
    using pure.database.tree;
    using pure.stateMachine;
    using pure.utils.debug;
    using System;
    using System.Collections.Generic;

    [TreeAttribute("scene:plotTargetActorList")]
    public sealed class ScenePlot_TargetActorGroup : SceneActBase, IDistributor
    {
        public TargetObject[] targets;
        public bool lockHost;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            object o = null;
            Context context = base.GetContext<Context>(input);
            // Removes runners left over from an earlier start of this context.
            context.runner.Clear();
            for (int i = 0; i < this.targets.Length; i++)
            {
                if (!this.targets[i].TryGet(input.host, out o) || !(o is IModelEntity))
                {
                    // A failed target sets FAILURE, but the loop continues, and if any other
                    // target attaches, the status is overwritten below. For example, three targets
                    // with one missing give two runners and a running node.
                    context.status = CompStatus.FAILURE;
                    // Adds the current scene name to the error so the missing target can be
                    // located.
                    string name = game.scene.SceneManager.current.name;
                    GlobalLogger.Error(string.Format("No Target find at {0} {1} {2}", name, this.targets[i].mode, this.targets[i].id));
                }
                else
                {
                    IModelEntity entity = (IModelEntity)o;
                    bool lockHost = entity.isHost && this.lockHost;
                    SceneActRunner_Actor component = new SceneActRunner_Actor(input.root, this, lockHost);
                    context.runner.Add(entity.Attach<SceneActRunner_Actor>(component));
                    component.SetPlot(input.plot);
                }
            }
            // With no runner attached, including when targets is empty, the node completes at once
            // and never subscribes.
            if (context.runner.Count > 0)
            {
                context.status = CompStatus.RUNING;
                input.runner.processNext.AddListener(new Action<SceneInput, SceneOutput>(this.process_next));
            }
            else
            {
                context.status = CompStatus.COMPLETE;
            }
        }

        private void process_next(SceneInput input, SceneOutput output)
        {
            Context context = base.GetContext<Context>(input);
            for (int i = 0; i < context.runner.Count; i++)
            {
                context.runner[i].ProcessNext();
            }
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            Context context = base.GetContext<Context>(input);
            if (context.status == CompStatus.RUNING)
            {
                // anyRunning stays false when every runner is done, or in quick playback, where every
                // runner is forced to finish.
                bool anyRunning = false;
                int i = 0;
                while (i < context.runner.Count)
                {
                    if (input.mode == ProcessMode.Quick)
                    {
                        // In quick mode every runner is told to finish, and anyRunning stays
                        // false, so the node completes in this same update.
                        context.runner[i].QuickComplete();
                    }
                    else if (!context.runner[i].Done)
                    {
                        anyRunning = true;
                    }
                    i++;
                }
                if (!anyRunning)
                {
                    this.on_complete(input, context);
                }
            }
            // Every finished state, FAILURE included, returns Success.
            if (context.status != CompStatus.RUNING)
            {
                return BehaviorStatus.Success;
            }
            return BehaviorStatus.Running;
        }

        protected override void OnPause(SceneInput input, SceneOutput output)
        {
            Context context = base.GetContext<Context>(input);
            if (context.runner != null)
            {
                for (int i = 0; i < context.runner.Count; i++)
                {
                    context.runner[i].Pause();
                }
            }
        }

        protected override void OnResume(SceneInput input, SceneOutput output)
        {
            Context context = base.GetContext<Context>(input);
            for (int i = 0; i < context.runner.Count; i++)
            {
                context.runner[i].Resume();
            }
        }

        /// <summary>
        /// Clearing the list turns later pause, resume and processNext calls into no-ops.
        /// </summary>
        private void on_complete(SceneInput input, Context ctx)
        {
            if (input.runner != null)
            {
                input.runner.processNext.RemoveListener(new Action<SceneInput, SceneOutput>(this.process_next));
            }
            ctx.status = CompStatus.COMPLETE;
            ctx.runner.Clear();
        }

        protected override void OnStop(SceneInput input, SceneOutput output)
        {
            this.on_complete(input, base.GetContext<Context>(input));
        }

        /// <summary>
        /// Collects running information from every runner into the same map.
        /// </summary>
        public void FindRunning(IBehaviorInput input, Dictionary<int, TreeCore> to)
        {
            SceneInput sceneInput = input as SceneInput;
            if (sceneInput != null)
            {
                Context context = base.GetContext<Context>(sceneInput);
                if (context.runner != null)
                {
                    for (int i = 0; i < context.runner.Count; i++)
                    {
                        context.runner[i].CollectRunningInformation(to);
                    }
                }
            }
        }

        private class Context : BTContext
        {
            /// <summary>
            /// Readonly list reused across starts. OnStart, on_complete and Clean each empty it.
            /// </summary>
            internal readonly List<SceneActRunnerBase> runner = new List<SceneActRunnerBase>();

            protected override void Clean()
            {
                base.Clean();
                this.runner.Clear();
            }
        }
    }
}
