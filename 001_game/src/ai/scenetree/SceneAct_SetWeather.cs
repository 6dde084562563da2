/*
 * Looks up a WeatherManager_Dll by instance id and sets its update mode and current index in one
 * step.
 */
using pure;
using game.mono.fx;
using game.mono.mono;
using pure.behavior;
using pure.database.tree;
using pure.utils.memory;
using UnityEngine;
using WeatherManager_Dll = game.mono.fx.WeatherManager_Dll;

namespace game.ai.scenetree
{
  [pure.database.tree.TreeAttribute("scene:setWeather")]
  public sealed class SceneAct_SetWeather : SceneActBase
  {
    public int weather;

    public game.mono.fx.WeatherManager_Dll.UpdateMode mode;

    public int index;

    protected override void OnStart(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<DefaultContext>(input);
      var req = GameObjectUtils.InstanceIdToObject<WeatherManager_Dll>(weather);
      // An id that resolves to nothing is skipped silently, and the act still finishes.
      if (req)
      {
        req.updateMode = mode;
        req.currentIndex = index;
      }

      // FAILURE marks the act as done. Status is always FAILURE after OnStart, so OnUpdate reports
      // Success on the first update.
      ctx.status = CompStatus.FAILURE;
    }

    protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
    {
      return GetContext<DefaultContext>(input).status != CompStatus.FAILURE ? BehaviorStatus.Failure : BehaviorStatus.Success;
    }
  }
}
