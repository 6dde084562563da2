/*
 * Scene-tree action that shows a prefab on the host through an AuxRenderer placed on a named body
 * and bone with an offset. OnStart attaches the renderer and keeps it, with the host and the
 * removeAsExit flag, in the per-run context; the context's Clean detaches it when that flag is
 * set, otherwise the prefab stays attached after the run.
 */
using game.ai.entity;
using game.manager;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.utils.animation;
using pure.utils.debug;
using UnityEngine;

namespace game.ai.scenetree
{
    [Tree("scene:addPrefab")]
    public sealed class SceneAct_AddPrefab : SceneActBase
    {
        public string body;
        public string bone;
        public string prefab;
        public Vector3 offset;
        public bool removeAsExit = true;
        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.removeAsExit = removeAsExit;
            ctx.host = input.host;
            // Quick mode attaches nothing and finishes at once; the renderer stays null, so Clean
            // has nothing to detach.
            if (input.mode == ProcessMode.Quick)
            {
                ctx.status = CompStatus.FAILURE;
            }
            else
            {
                // A lifetime of double.MaxValue is passed, leaving removal to Clean.
                var renderer = new AuxRenderer(prefab, body, bone, double.MaxValue) { offset = offset };
                input.host.Attach(renderer);
                ctx.renderer = renderer;
                ctx.status = CompStatus.RUNING;
            }
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (input.mode == ProcessMode.Quick)
            {
                ctx.status = CompStatus.FAILURE;
            }

            // While running this returns Success on every update; it turns to Failure only when
            // the tree switches to Quick mode.
            return ctx.status == CompStatus.FAILURE ? BehaviorStatus.Failure : BehaviorStatus.Success;
        }

        private class Context : BTContext
        {
            internal AuxRenderer renderer;
            internal bool    removeAsExit;
            internal IModelEntity host;

            protected override void Clean()
            {
                base.Clean();
                if (removeAsExit && renderer != null && host != null)
                {
                    host.Detach(renderer);
                }

                host = null;
                renderer = null;
            }
        }
    }
}
