/*
 * Turns the host's orientation by a random angle between angles.x and angles.y. The turn is
 * instant when duration is near zero; otherwise a tween is advanced on each update. Elapsed time
 * is measured through the input's time scale for durationScaleType. The turn ends when that time
 * reaches duration or the tween reports stopped.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using game.ai.entity;
	using pure.behavior;
	using pure.database.tree;
	using pure.utils.timeScale;
	using pure.utils.tween;
	
	using UnityEngine;
	
	[Tree("fx:turnorient", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxAct_TurnOrient : FirefxAction
	{
		
		/// <summary>
		/// Per-run state: prevTime and passTime feed CalcTime, and the tween is reset whenever the
		/// context is cleared or cleaned.
		/// </summary>
		private class Context : BTContext
		{
			public double prevTime;
			public double passTime;
			public readonly TweenStruct<float> tween = new TweenStruct<float>();

			public void Clear()
			{
				tween.Reset();
			}

			protected override void Clean()
			{
				base.Clean();
				Clear();
			}
		}

		public float duration;
		public TimeScaleType durationScaleType;
		public EaseType ease;
		public Vector2 angles;

		/// <inheritdoc />
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<Context>(input);
			var host = input.host;
			// nextRandom is the lerp factor; for example, angles (-30, 30) with 0.75 give a turn
			// of 15.
			var v = Mathf.Lerp(angles.x, angles.y, host.nextRandom);

			if(duration <= 0.0001f)
			{
				host.orientation += v;
				ctx.status = CompStatus.COMPLETE;
				return;
			}

			ctx.tween.SetStartValue(host.orientation).SetEndValue(host.orientation + v)
			   .SetDuration(duration).SetEaseType(ease).Play(input.now);

			ctx.passTime = 0;
			ctx.prevTime = input.now;
			ctx.status = CompStatus.RUNING;
		}

		/// <inheritdoc />
		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<Context>(input);
			if(ctx.status == CompStatus.RUNING)
			{
				input.GetTimeScale().CalcTime(input.now, durationScaleType, ref ctx.prevTime, ref ctx.passTime, out float dt);
				if(ctx.passTime >= duration)
				{
					// Snapping to endValue puts the host exactly on the target angle when scaled
					// time passes duration.
					input.host.orientation = ctx.tween.endValue;
					ctx.Clear();
					ctx.status = CompStatus.COMPLETE;
				}
				else
				{
					input.host.orientation = ctx.tween.Forward(dt);
					if(ctx.tween.state == TweenState.STOPPED)
					{
						ctx.Clear();
						ctx.status = CompStatus.COMPLETE;
					}
				}
			}
			return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
		}
	}
}
