/*
 * Sets activeValue on a Teleport_Dll found by instance id and ends on the first update.
 */
using pure;
using pure.behavior;
using game.lua;
using game.mono.mono;
using pure.database.tree;
using pure.utils.memory;

namespace game.ai.scenetree
{
  [pure.database.tree.TreeAttribute("scene:teleportActive")]
  public sealed class SceneAct_TeleportActive : SceneActBase
  {
    public int teleport;

    public bool active;

    protected override void OnStart(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<DefaultContext>(input);
      
      var target = GameObjectUtils.InstanceIdToObject<Teleport_Dll>(teleport);
      // An id that resolves to nothing leaves everything unchanged, but the act still finishes.
      if (target) target.activeValue = active;

      ctx.status = CompStatus.FAILURE;
    }

    protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
    {
      // Status is always FAILURE after OnStart, so this returns Success.
      return GetContext<DefaultContext>(input).status != CompStatus.FAILURE
        ? BehaviorStatus.Running
        : BehaviorStatus.Success;
    }
  }
}
