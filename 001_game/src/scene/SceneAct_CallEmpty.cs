/*
 * A scene state-machine action that logs, raises the Empty event on the scene entity and marks its
 * context COMPLETE in OnStart. OnUpdate then returns Success at once.
 */
using pure.behavior;
using pure.stateMachine.machine;

namespace game.scene
{
    [CpxAction("sce:scene_empty")]
    public class SceneAct_CallEmpty: CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var e= input.GetEntity<SceneEntity>();
            e.Print("SceneAct_CallEmpty OnStart");
            e.Invoke(SceneEventType.Empty);
            
           GetContext<RpxZero>(input).status = pure.database.tree.CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
