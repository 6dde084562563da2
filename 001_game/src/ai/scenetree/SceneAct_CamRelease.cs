/*
 * Scene-tree action that takes the camera target off the scene input and disposes it, all in
 * OnStart, so OnUpdate only reports success.
 */
using game.ai.scenetree;
using game.manager;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;

namespace game.ai.scenetree
{
    [Tree ("scene:actRelease", ScriptUsage.Scene)]
    public sealed class SceneAct_CamRelease : SceneActBase
    {
        protected override void OnStart (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext> (input);
            var c = input.cameraTarget;
            // The reference is cleared before disposing so a later camera tween sees null and
            // builds a fresh CameraTarget instead of reusing a disposed one.
            input.cameraTarget = null;
            if (c != null)
                c.Dispose ();
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate (SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
