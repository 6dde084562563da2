/*
 * Sets the occlusion flag on the host's main shader entry and completes at once.
 */
using pure.behavior;
using pure.database.tree;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:setOcclusion")]
    public sealed class SceneAct_SetOcclusion : SceneActBase
    {
        public bool value;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            input.host.shaderCollection.main.occlusion = value;
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
