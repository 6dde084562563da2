/*
 * Scene-tree action that calls MarkWillDispose on the host in OnStart and completes at once, so
 * OnUpdate only reports success.
 */
using pure.behavior;
using pure.database.tree;

namespace game.ai.scenetree
{
    [Tree("scene:dispose")]
    public sealed class SceneAct_Dispose : SceneActBase
    {
        protected override void OnStart (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext> (input);
            ctx.status = CompStatus.COMPLETE;
            input.host.MarkWillDispose ();
        }

        protected override BehaviorStatus OnUpdate (SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
