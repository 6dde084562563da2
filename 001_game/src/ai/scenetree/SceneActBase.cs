/*
 * Common abstract base that binds every scene act to a behavior tree over SceneInput and
 * SceneOutput.
 */
using pure;
using pure.behavior;
using pure.database.tree;

namespace game.ai.scenetree
{
  public abstract class SceneActBase : BehaviorTree<SceneInput, SceneOutput>
  {
  }
}
