/*
 * Shows a pooled UI prefab on the float text layer for a set time. OnStart only creates a loader
 * coroutine, and OnUpdate steps it once per tick until it finishes. After that, OnUpdate counts
 * duration under timeScaleType and then returns the instance to the pool. Load failures are logged
 * and end the coroutine early, after which only the timer runs.
 */
namespace game.ai.firefx
{
	using System.Collections;
	using game.ai.entity;
	using game.ai.scenetree;
	using game.mediator;
	using game.ui;
	using pure.assetdb;
	using pure.behavior;
	using pure.database.tree;
	using pure.scene.asset;
	using pure.utils.debug;
	using pure.utils.memory;
	using pure.utils.timeScale;
	using pure.utils.tween;
	using UnityEngine;
	using RectTransform = UnityEngine.RectTransform;
	
	[Tree("fx:ui_effect", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxAct_UIEffect : FirefxAction
	{
		/// <summary>
		/// effect holds the pooled instance; Clear gives it back to the pool, so both completion
		/// and context cleanup release it.
		/// </summary>
		private class Context : BTContext
		{
			public double prevtime;
			public double pass;
			public GameObject effect;
			public IEnumerator runner;

			public void Clear()
			{
				if(effect) GameObjectPool.Back(effect);
				effect = null;
			}

			protected override void Clean()
			{
				base.Clean();
				Clear();
				prevtime = 0;
				pass = 0;
			}
		}

		public string prefab;
		public float duration;
		public TimeScaleType timeScaleType;

		/// <inheritdoc />
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<Context>(input);
			ctx.prevtime = input.now;
			ctx.pass = 0;
			ctx.status = CompStatus.RUNING;
			// Nothing loads here; the first MoveNext in OnUpdate starts the work.
			ctx.runner = load_process(input, ctx);
		}

		private IEnumerator load_process(FireFxInput input, Context ctx)
		{
			var ly = CanvasManager.sceneGroup != null
				? CanvasManager.sceneGroup.GetLayerByName("FloatText")
				: null;
			// Falls back to the debug UI layer when the scene group or its FloatText layer is
			// absent.
			if(ly == null) ly = CanvasManager.debugUILayer;
			if(ly == null)
			{
				GlobalLogger.Error($"no float text layer");
				yield break;
			}

			var loader = new PrefabLoader();
			var task = loader.Load(prefab, AssetLife.SceneLife);
			while(task.MoveNext()) yield return null;
			if(!loader.prefab)
			{
				GlobalLogger.Error($"fx [{input.root.sourceFile}] {this}.prefab lost");
				yield break;
			}

			var o = loader.prefab;
			var go = ctx.effect = GameObjectPool.Get(o);
			go.transform.SetParent(ly.rect, false);
			go.SetActive(true);
			var t = go.GetComponent<FxBulletPrefab_Dll>();
			if(t) t.Play();
			// The timer restarts from the host clock once the effect is shown, so loading time is
			// not counted against duration.
			ctx.prevtime = input.host.time.time;
			ctx.pass = 0f;
		}

		/// <inheritdoc />
		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<Context>(input);
			if(ctx.status == CompStatus.RUNING)
			{
				if(ctx.runner != null && !ctx.runner.MoveNext()) ctx.runner = null;
				if(ctx.runner == null && input.TimeUp(timeScaleType, duration, ref ctx.prevtime, ref ctx.pass))
				{
					ctx.Clear();
					ctx.status = CompStatus.COMPLETE;
				}
			}

			return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
		}
	}
}
