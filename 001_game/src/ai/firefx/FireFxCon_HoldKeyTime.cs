/*
 * Condition on how long a key slot has been held. The hold time from input.keyholds, or 0 when the
 * slot has no entry, is compared to duration with compare, once in OnStart.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using pure.behavior;
	using pure.database.tree;
	using pure.utils.enumeration;
	using pure.utils.mathTools;
	
	[Tree("fx:compare_hold_key_time", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxCon_HoldKeyTime  : FirefxAction
	{
		public int slot;
		public ValueCompareType compare;
		public float duration;

		/// <inheritdoc />
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			var n = input.keyholds.TryGet(slot, out var t) ? t : 0;
			var r =  n.Compare(duration, compare);
			
			// OnUpdate only replays this result.
			ctx.status = r ? CompStatus.COMPLETE : CompStatus.FAILURE;
		}

		/// <inheritdoc />
		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			return ctx.status.Get();
		}
	}
}
