/*
 * Sets the host's navigation layer and completes at once.
 */
using game.physic;
using pure.behavior;
using pure.database.tree;
using pure.physic;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:setNavLayer")]
    public sealed class SceneAct_SetNavLayer : SceneActBase
    {
        public int layer;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            // The cast to short wraps values outside its range; for example, 70000 becomes 4464.
            input.host.navLayer = (short)layer;
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
