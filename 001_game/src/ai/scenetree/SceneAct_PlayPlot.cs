/*
 * Starts a plot object on the host and succeeds when the plot reports it is done. OnStart resolves
 * the plot from its instance id and calls Play. OnUpdate polls Done until it is true and then
 * reports success.
 */
using game.ai.entity;
using game.mono.mono;
using pure.behavior;
using pure.database.tree;
using pure.utils.debug;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:playPlot")]
    public sealed class SceneAct_PlayPlot : SceneActBase
    {
        /// <summary>
        /// Instance id of the Plot_Dll to play.
        /// </summary>
        public int plot;

        private class Context : BTContext
        {
            internal Plot_Dll plot;

            protected override void Clean()
            {
                base.Clean();
                plot = null;
            }
        }

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            var p = GameObjectUtils.InstanceIdToObject<Plot_Dll>(plot);
            // An unresolved id completes at once, and no error is logged.
            if (!p)
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            ctx.status = CompStatus.RUNING;
            ctx.plot = p;
            p.Play(input.host);
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            // The action finishes once the plot's run is done, or when the plot has been
            // destroyed meanwhile.
            if (ctx.status == CompStatus.RUNING && (!ctx.plot || ctx.plot.Done()))
            {
                ctx.status = CompStatus.COMPLETE;
            }

            // No path reports Failure; the action either runs or succeeds.
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }
    }
}
