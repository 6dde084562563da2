/*
 * A scene action that disposes all entities and then clears the main-thread scene-life ticker
 * list. It logs only afterwards and completes in OnStart.
 */
using pure.behavior;
using pure.stateMachine.machine;

namespace game.scene
{
    [CpxAction("sce:clear_entity")]
    public class SceneAct_ClearEntity: CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            manager.EntityManager.DisposeAllEntities();
            pure.ticker.GameTicker.mainThreadSceneLife.Clear();
            input.GetEntity<SceneEntity>().Print("SceneAct_ClearEntity OnStart");
            GetContext<RpxZero>(input).status = pure.database.tree.CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return BehaviorStatus.Success;
        }
    }
}
