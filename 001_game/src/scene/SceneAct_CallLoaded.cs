/*
 * A scene action that calls SceneManager.CallSceneLoaded and then raises the Loaded event on the
 * scene entity. It marks its context COMPLETE in OnStart and returns Success on update.
 */
using pure.behavior;
using pure.stateMachine.machine;

namespace game.scene
{
    [CpxAction("sce:scene_loaded")]
    public class SceneAct_CallLoaded : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var e= input.GetEntity<SceneEntity>();
            e.Print("SceneAct_CallLoaded OnStart");
            SceneManager.CallSceneLoaded();
            e.Invoke(SceneEventType.Loaded);
            
            GetContext<RpxZero>(input).status = pure.database.tree.CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
