/*
 * Condition that compares input.hitIndex against value with the compare operator. It decides once
 * in OnStart, and OnUpdate returns the stored status through Get.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using pure.behavior;
	using pure.database.tree;
	using pure.utils.enumeration;
	using pure.utils.mathTools;
	
	[Tree("fx:check_hit_index", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxCon_CheckHitIndex : FirefxAction
	{
		public int value;
		public ValueCompareType compare;

		/// <inheritdoc />
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			// Re-evaluated only when the node starts again, not on every tick.
			ctx.status = input.hitIndex.Compare(value, compare) ? CompStatus.COMPLETE : CompStatus.FAILURE;
		}

		/// <inheritdoc />
		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			return ctx.status.Get();
		}
	}
}
