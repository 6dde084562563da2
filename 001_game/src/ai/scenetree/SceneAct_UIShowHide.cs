/*
 * Shows or hides the mediator group through MediatorGroup.SetVisible on start, and reports Success
 * on every update.
 */
using game.ai.entity;
using game.lua;
using pure;
using pure.behavior;
using pure.database.tree;
using pure.lua;
using UnityEngine;

namespace game.ai.scenetree
{
  [pure.database.tree.TreeAttribute("scene:showHideUI")]
  public sealed class SceneAct_UIShowHide : SceneActBase
  {
    public bool show;

    protected override void OnStart(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<DefaultContext>(input);
      // Status is set before the call, but OnUpdate never reads it.
      ctx.status = CompStatus.FAILURE;
      game.mediator.MediatorGroup.SetVisible(show);
    }

    protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
    {
      return BehaviorStatus.Success;
    }
  }
}
