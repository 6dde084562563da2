/*
 * Scene-tree action that sets the scene camera controller's elaticity on start, skipping it when
 * no controller exists, and finishes at once with FAILURE and Failure from every update.
 */
using game.manager;
using pure.behavior;
using pure.database.tree;

namespace game.ai.scenetree
{
    [Tree("scene:actCamElaticity", pure.assetdb.ScriptUsage.Premise)]
    public sealed class SceneAct_CamElacticity : SceneActBase
    {
        public float elaticity;
        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            if (SceneCenter.camCtrl != null)
            {
                SceneCenter.camCtrl.elaticity = elaticity;
            }
            GetContext<DefaultContext>(input).status = CompStatus.FAILURE;
        }
        
        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Failure;
        }
    }
}
