/*
 * Shows speech bubbles from the act's SceneAct_Bubble children one after another, with a random
 * pause between them. OnStart keeps the children whose heroId is -1 or matches the current hero,
 * optionally shuffles them, and subscribes to the runner's processNext event. Each speak call
 * removes the previous bubble and attaches the next one. The act finishes after the last entry's
 * time runs out, or immediately in quick mode. OnStop detaches the bubble and unsubscribes.
 */
using pure;
using pure.behavior;
using pure.stateMachine;
using game.ai.entity;
using game.manager;
using pure.database.tree;
using pure.utils.memory;
using pure.ticker;
using System.Collections.Generic;
using pure.database;
using UnityEngine;

namespace game.ai.scenetree
{
  [pure.database.tree.TreeAttribute("scene:actSpeakNormal")]
  public sealed class SceneAct_SpeakBasic : SceneActBase
  {
    public SpeakOrder order;

    /// <summary>
    /// 等待时间间隔
    /// </summary>
    public Vector2 interval;

    protected override void OnStart(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<Context>(input);

      if (input.mode == ProcessMode.Quick)
      {
        ctx.status = CompStatus.FAILURE;
        return;
      }

      // The pooled list is reused across runs and only returned to the pool in Clean.
      if (ctx.contents == null) ctx.contents = ListPool<SceneAct_Bubble>.Get();
      else ctx.contents.Clear();

      for (int i = 0; i < numChildren; i++)
      {
        var sp = GetChildAt(i) as SceneAct_Bubble;
        if (sp != null && (sp.heroId == -1 || sp.heroId == game.lua.BridgeCallEntity.heroId)) ctx.contents.Add(sp);
      }

      if (ctx.contents.Count == 0)
      {
        ctx.status = CompStatus.FAILURE;
        ctx.duetime = 0;
        return;
      }

      if (order == SpeakOrder.Random) ArrayUtils.Shuffle(ctx.contents);
      // Setting duetime to now makes the first bubble show on the first update.
      ctx.duetime = input.now;
      ctx.index = 0;
      ctx.status = CompStatus.RUNING;
      // Each processNext signal calls speak directly, skipping whatever wait remains.
      input.runner.processNext.AddListener(process_next);
    }

    protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<Context>(input);
      if (ctx.status == CompStatus.RUNING)
      {
        if (input.mode == ProcessMode.Quick)
          ctx.status = CompStatus.FAILURE;

        if (ctx.status == CompStatus.RUNING && input.now >= ctx.duetime)
        {
          speak(input, ctx);
        }
      }

      return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
    }

    void process_next(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<Context>(input);
      speak(input, ctx);
    }

    void speak(SceneInput input, Context ctx)
    {
      ctx.RemoveBubble();

      // Past the last entry, the act unsubscribes and finishes. This check also runs when a
      // processNext arrives after the final bubble.
      if (ctx.index >= ctx.contents.Count)
      {
        input.runner.processNext.RemoveListener(process_next);
        ctx.status = CompStatus.FAILURE;
        return;
      }

      var sp = ctx.contents[ctx.index];
      // With forHost set, the bubble goes on the follow target if that is an IModelEntity. A null
      // entity shows nothing but still advances the index.
      ctx.entity = sp.forHost ? SceneCenter.followTarget as IModelEntity : input.host;
      if (ctx.entity != null)
      {
        // Existing SpeakBubble attachments are removed first so that only one bubble shows on the
        // entity.
        ctx.entity.DetachAll<SpeakBubble>();
        ctx.bubble = sp.GetBubble();
        ctx.entity.Attach(ctx.bubble);
      }

      // Example: an interval of (1, 3) with a random value of 0.5 gives a pause of 2 seconds,
      // added after the bubble's duration.
      var itval = Mathf.Lerp(interval.x, interval.y, (float) GameTicker.systemRandom.NextDouble());
      ctx.duetime = sp.duration + input.now + itval;
      ctx.index++;
    }

    protected override void OnStop(SceneInput input, SceneOutput output)
    {
      if (input.runner != null)
        input.runner.processNext.RemoveListener(process_next);
      GetContext<Context>(input).RemoveBubble();
    }

    private class Context : BTContext
    {
      internal List<SceneAct_Bubble> contents;
      internal double duetime;
      internal int index;
      internal IModelEntity entity;
      internal SpeakBubble bubble;

      internal void RemoveBubble()
      {
        if (bubble != null && entity != null) entity.Detach(bubble);
        entity = null;
        bubble = null;
      }

      protected override void Clean()
      {
        base.Clean();
        RemoveBubble();

        if (contents != null)
        {
          ListPool<SceneAct_Bubble>.Release(contents);
          contents = null;
        }
      }
    }
  }
}
