/*
 * Loads a prefab asynchronously and adds it to the host's Aux_ScratchRenderer, keeping it alive
 * through a reference counter held in the per-run context. OnStart creates the loading coroutine,
 * and OnUpdate steps it once per tick. After loading, the act stays Running while the host stays
 * active. Once the host goes inactive, the counter is released and the act ends with Success.
 */
using pure;
using game.ai.entity;
using game.ai.entity.foot;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using System.Collections;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace game.ai.scenetree
{
  [pure.database.tree.TreeAttribute("scene:scratch")]
  public sealed class SceneAct_SetScratch : SceneActBase
  {
    public string prefab = string.Empty;

    /// <summary>
    /// 自动清除
    /// </summary>
    public bool autoDispose;

    /// <summary>
    /// Steps the loader's enumerator one frame at a time. A missing prefab marks the context
    /// FAILURE, which OnUpdate turns into Success without attaching anything.
    /// </summary>
    private IEnumerator add_scratch(IModelEntity host, Context ctx)
    {
      var loader = new PrefabLoader();
      var e = loader.Read(prefab, AssetLife.SceneLife);
      while (e.MoveNext()) yield return null;
      if (loader.prefab == null)
      {
        ctx.status = CompStatus.FAILURE;
        yield break;
      }
      // Reuses a renderer already on the host, and attaches a new one only when none is present.
      var hr = host.GetAttach<Aux_ScratchRenderer>() ??
               host.Attach<Aux_ScratchRenderer>(new Aux_ScratchRenderer());
      ctx.counter = hr.Add(loader.prefab);
      ctx.counter.Use();
    }

    protected override void OnStart(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<Context>(input);
      ctx.loading = add_scratch(input.host, ctx);
      ctx.status = CompStatus.RUNING;
    }

    protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
    {
      var ctx = GetContext<Context>(input);
      // Advances the coroutine once per update and drops it when it is exhausted, so loading is
      // spread across frames.
      if (ctx.loading != null && !ctx.loading.MoveNext()) ctx.loading = null;
      if (ctx.loading != null) return BehaviorStatus.Running;

      if (ctx.status == CompStatus.RUNING && !input.host.active)
      {
        ctx.Clear();
        ctx.status = CompStatus.FAILURE;
      }

      // FAILURE is the finished flag here: it yields Success, and any other status keeps the act
      // Running.
      if (ctx.status != CompStatus.FAILURE) return BehaviorStatus.Running;

      return BehaviorStatus.Success;
    }

    private class Context : BTContext
    {
      internal IRefCounter counter;
      internal IEnumerator loading;

      internal void Clear()
      {
        if (counter != null)
          counter.Release();
        counter = null;
        loading = null;
      }

      /// <summary>
      /// Releases the counter when the context is cleaned, so it is also released if the tree stops
      /// the act early.
      /// </summary>
      protected override void Clean()
      {
        base.Clean();
        Clear();
      }
    }
  }
}
