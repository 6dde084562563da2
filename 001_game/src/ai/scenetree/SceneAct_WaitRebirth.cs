/*
 * Waits until the host NPC's rebirth time has passed, counted from when the NPC entered Dead mode.
 */
using pure;
using game.ai.entity;
using game.mono.data;
using pure.behavior;
using pure.database.tree;

namespace game.ai.scenetree
{
  [pure.database.tree.TreeAttribute("scene:waitRebirth")]
  public sealed class SceneAct_WaitRebirth : SceneActBase
  {
    protected override void OnStart(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<Context>(input);
      ctx.duetime = 0;
      var aux = input.host.data as Aux_Npc;
      // A host without Aux_Npc data ends immediately with Success.
      if (aux == null)
      {
        ctx.status = CompStatus.FAILURE;
        return;
      }

      var dur = aux.rebirthDuration;
      // A rebirth duration of zero or less means waiting forever, because duetime becomes
      // infinite.
      if (dur <= 0) dur = double.PositiveInfinity;
      var dead = aux.GetModeTime(ActionMode.Dead);
      // Without a recorded death time, the wait counts from now. For example, now 10 and duration
      // 5 give a duetime of 15.
      if (dead <= 0) dead = input.now;
      ctx.duetime = dead + dur;
      ctx.status = CompStatus.RUNING;
    }

    protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<Context>(input);
      // The comparison is strictly greater, so the act ends on the first update after duetime.
      if (ctx.status == CompStatus.RUNING && input.now > ctx.duetime) ctx.status = CompStatus.FAILURE;
      return ctx.status == CompStatus.FAILURE ? BehaviorStatus.Success : BehaviorStatus.Running;
    }

    private class Context : BTContext
    {
      internal double duetime;
    }
  }
}
