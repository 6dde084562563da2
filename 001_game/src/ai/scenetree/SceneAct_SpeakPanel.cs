/*
 * Opens a panel for the host through PanelManager and stays Running until the panel has been seen
 * active and then becomes inactive, which ends the act with Success.
 */
using pure;
using game.ai.entity;
using pure.behavior;
using game.mediator;
using pure.database.tree;
using pure.stateMachine;

namespace game.ai.scenetree
{
  [pure.database.tree.TreeAttribute("scene:actSpeakPanel")]
  public sealed class SceneAct_SpeakPanel : SceneActBase
  {
    public string panel;

    protected override void OnStart(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<Context>(input);
      ctx.med = PanelManager.Open(panel, input.host.id);
      if (ctx.med != null)
      {
        // Records whether the panel was active on open; a panel still loading counts once
        // OnUpdate sees it active.
        ctx.opened = ctx.med.active;
        ctx.status = CompStatus.RUNING;
      }
      else
      {
        // Unlike the finish-at-once acts, FAILURE is reported here as Failure on the next update.
        ctx.status = CompStatus.FAILURE;
      }
    }

    protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<Context>(input);
      if (ctx.status == CompStatus.FAILURE) return BehaviorStatus.Failure;
      // Latching opened means a panel that becomes active late is not mistaken for closed before
      // it ever shows.
      if (ctx.med != null && ctx.med.active) ctx.opened = true;
      if (!ctx.opened) return BehaviorStatus.Running;
      if (ctx.med != null && ctx.med.active) return BehaviorStatus.Running;
      // Resetting these fields lets a later run start from a fresh open.
      ctx.med = null;
      ctx.opened = false;
      return BehaviorStatus.Success;
    }

    private class Context : BTContext
    {
      internal GameMediator med;
      internal bool opened;

      protected override void Clean()
      {
        base.Clean();
        med = null;
        opened = false;
      }
    }
  }
}
