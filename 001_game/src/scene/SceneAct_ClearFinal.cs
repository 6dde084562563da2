/*
 * A scene action that marks the scene entity to be disposed and completes its context right away.
 * Its update always reports Success.
 */
using pure.behavior;
using pure.stateMachine.machine;

namespace game.scene
{
    [CpxAction("sce:final_dispose")]
    public class SceneAct_ClearFinal: CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var e= input.GetEntity<SceneEntity>();
            e.Print("SceneAct_ClearFinal OnStart");
            e.MarkWillDispose();
            GetContext<RpxZero>(input).status = pure.database.tree.CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
