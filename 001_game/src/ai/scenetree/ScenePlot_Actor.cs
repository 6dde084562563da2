/*
 * Hands a plot segment to an actor entity, either the scene's follow target or an NPC found by
 * instance id. OnStart attaches a new SceneActRunner_Actor to that entity, gives it the current
 * plot and subscribes process_next to the tree runner's processNext event. The node then runs
 * until the actor runner reports Done. Pause, resume and processNext are forwarded to the runner,
 * and quick mode forces it to finish. on_complete removes the subscription and drops the runner,
 * both on normal completion and on stop.
 */
namespace game.ai.scenetree
{
    using game.ai.entity;
    using game.manager;
    using game.mono.data.npc;
    using pure.behavior;
    using pure.database.tree;
    using pure.utils.debug;
    using pure.utils.memory;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [TreeAttribute("scene:plotActor")]
    public sealed class ScenePlot_Actor : SceneActBase, IDistributor
    {
        /// <summary>
        /// When true, the follow target is used and actor is ignored.
        /// </summary>
        public bool host;
        /// <summary>
        /// Instance id of the NPC GameObject. It is used only when host is false.
        /// </summary>
        public int actor;
        /// <summary>
        /// Passed to the runner only for the follow target. NPC actors always get false.
        /// </summary>
        public bool lockHost;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            IModelEntity data;
            Context context = base.GetContext<Context>(input);
            bool l = false;
            if (this.host)
            {
                data = SceneCenter.followTarget as IModelEntity;
                l = this.lockHost;
            }
            else
            {
                // A missing NPC object fails the node and logs an error. A found object without an
                // entity instead throws below.
                NpcInstance_Dll _dll = GameObjectUtils.InstanceIdToObject<NpcInstance_Dll>(this.actor);
                if (!_dll)
                {
                    context.status = CompStatus.FAILURE;
                    GlobalLogger.Error(string.Format("GameObject :instanceId ={0} not found", this.actor));
                    return;
                }
                data = _dll.entity;
            }
            if (data == null)
            {
                throw new Exception(string.Format("No entity found at host={0}, actor ={1}", this.host, this.actor));
            }
            SceneActRunner_Actor component = new SceneActRunner_Actor(input.root, this, l);
            // The context keeps the runner that Attach returns, and that runner is the one checked
            // for Done.
            context.runner = data.Attach<SceneActRunner_Actor>(component);
            context.runner.SetPlot(input.plot);
            context.status = CompStatus.RUNING;
            // This subscription lasts until on_complete removes it, so processNext stops reaching
            // this node after completion or stop.
            input.runner.processNext.AddListener(new Action<SceneInput, SceneOutput>(this.process_next));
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
                        // Quick mode tells the runner to finish at once, and Done is then checked
                        // in the same update.
                        runner.QuickComplete();
                    }
                    if (runner.Done)
                    {
                        this.on_complete(input, context);
                    }
                }
                else
                {
                    // A running status with no runner ends as success.
                    context.status = CompStatus.COMPLETE;
                }
            }
            if (context.status != CompStatus.RUNING)
            {
                // This node never reports failure: a FAILURE status set in OnStart also returns
                // Success here.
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

        /// <summary>
        /// Clearing the runner turns later pause, resume and processNext calls into no-ops.
        /// </summary>
        private void on_complete(SceneInput input, Context ctx)
        {
            if (input.runner != null)
            {
                input.runner.processNext.RemoveListener(new Action<SceneInput, SceneOutput>(this.process_next));
            }
            ctx.status = CompStatus.COMPLETE;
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
        /// Reports the running parts of the actor runner into the map keyed by hierarchy id. Does
        /// nothing for other input types or when no runner is held.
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
        }
    }
}
