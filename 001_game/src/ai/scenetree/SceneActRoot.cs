/*
 * Root node type of scene act trees, tagged with key scene:root.
 */
using pure.behavior;
using pure.database.tree;

namespace game.ai.scenetree
{
    [Tree("scene:root")]
    public sealed class SceneActRoot : BehaviorTree_Root<SceneInput, SceneOutput>
    {
        public SceneActRoot()
        {
        }
    }
}
