/*
 * Scene-tree action that, on start, makes the host entity a follower of the scene camera
 * controller when lockCam is set, or removes it otherwise. With no controller it does nothing. It
 * finishes at once, setting FAILURE and reporting Failure from every update.
 */
using game.manager;
using pure.behavior;
using pure.database.tree;
using pure.ticker;

namespace game.ai.scenetree
{
    [Tree("scene:actLockCam", pure.assetdb.ScriptUsage.Premise)]
    public sealed class SceneAct_CamLock : SceneActBase
    {
        public bool lockCam;
        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            if (SceneCenter.camCtrl != null)
            {
                if (lockCam)
                {
                    SceneCenter.camCtrl.AssignFollower(input.host);
                }
                else
                {
                    SceneCenter.camCtrl.RemoveFollower(input.host);
                }
            }
            GetContext<DefaultContext>(input).status = CompStatus.FAILURE;
        }
        
        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            return BehaviorStatus.Failure;
        }
    }
}
