/*
 * Gate that passes when the combo key has no recorded time, or its last time is more than duration
 * ago, and then stores now as the new time. Otherwise it fails and leaves the stored time alone.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using game.ai.entity;
	using pure.behavior;
	using pure.database.tree;
	
	[Tree("fx:check_combo_time", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxCon_CheckComboTime : FirefxAction
	{
		
		public int key;
		public float duration;

		/// <inheritdoc />
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			var ctr = input.host.attackCollection;
			var now = input.now;
			// Example: with duration 1 and a last time of 5, now 6.5 passes and stores 6.5, while
			// now 5.8 fails.
			if(!ctr.TryGetComboTime(key, out var lastTime) || now - lastTime > duration)
			{
				ctr.SetComboTime(key, now);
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
			return ctx.status.Get();
		}
	}
}
