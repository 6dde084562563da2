/*
 * Switches the host's shadow casting on or off when the act starts and then stays Running
 * indefinitely. When its context is cleaned, the opposite mode is applied to the stored host.
 */
using pure;
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using UnityEngine.Rendering;

namespace game.ai.scenetree
{
  [pure.database.tree.TreeAttribute("scene:setShadow")]
  public sealed class SceneAct_SetShadow : SceneActBase
  {
    /// <summary>
    /// 添加阴影 还是影除阴影
    /// </summary>
    public bool value;

    protected override void OnStart(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<Context>(input);
      ctx.host = input.host;
      // The value is copied into the context so that Clean reverts using the setting applied at
      // start.
      ctx.val = value;
      new SetShadowCastJob().Call(input.host, value ? ShadowCastingMode.On : ShadowCastingMode.Off);
      ctx.status = CompStatus.RUNING;
    }

    protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
    {
      return BehaviorStatus.Running;
    }

    private class Context : BTContext
    {
      internal IModelEntity host;
      internal bool val;

      protected override void Clean()
      {
        base.Clean();

        if (host != null)
          new SetShadowCastJob().Call(host, !val ? ShadowCastingMode.On : ShadowCastingMode.Off);
        // Clearing host means a second Clean does not apply the opposite mode again.
        host = null;
      }
    }
  }
}
