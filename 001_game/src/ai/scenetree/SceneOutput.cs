/*
 * Output object shared by scene-tree nodes. It holds an effect target entity, which Dispose
 * clears.
 */
namespace game.ai.scenetree
{
    using game.ai.entity;
    using pure.behavior;
    using pure.database.tree;

    public class SceneOutput : IBehaviorOutput
    {
        public IModelEntity fxTarget;

        public void Dispose()
        {
            this.fxTarget = null;
        }
    }
}
