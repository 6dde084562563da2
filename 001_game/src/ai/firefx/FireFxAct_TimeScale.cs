/*
 * Pushes or pops a time scale on the fx input when started. On update it reports Success if a host
 * existed and Failure otherwise.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using game.ai.entity;
	using pure.behavior;
	using pure.database.tree;
	using pure.utils.timeScale;
	using UnityEngine;
	
	[Tree("fx:time_scale", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxAct_TimeScale : FirefxAction
	{
		public TimeScaleType scaleType;
		public float scale;
		public float duration;

		/// <inheritdoc />
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			if(input.host != null)
			{
				// A scale within 0.00001 of 1 counts as neutral and calls PopTimeScale instead of
				// adding an entry.
				if(Mathf.Abs(scale - 1) < 0.00001f)
				{
					input.PopTimeScale();
				}
				else
				{
					// Example: scale 0.5 and duration 2 at now 10 give an entry with the scaleType
					// component set to 0.5, due at 12.
					var ts = new TimeScaleData()
					{
						scale = TimeScale.one.SetScale(scaleType, scale),
						duetime = duration + input.now,
					};
					input.AddTimeScale(ts);
				}
				ctx.status = CompStatus.COMPLETE;
			}
			else
			{
				ctx.status = CompStatus.FAILURE;
			}
		}

		/// <inheritdoc />
		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			return ctx.status != CompStatus.COMPLETE ? BehaviorStatus.Failure : BehaviorStatus.Success;
		}
	}
}
