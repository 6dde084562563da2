/*
 * Condition on hit counts in the output's damage calculator. Mode Total reads totalHitQty and any
 * other mode reads hitQty; the count is then compared to value with compare. The result is decided
 * once in OnStart and replayed by OnUpdate.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using pure.behavior;
	using pure.database.tree;
	using pure.utils.enumeration;
	using pure.utils.mathTools;
	
	[Tree("fx:check_hit_qty", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxCon_CheckHitQty : FirefxAction
	{
		public int value;
		public ValueCompareType compare;
		public HitCountMode mode;

		/// <inheritdoc />
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			var calc = output.damageCalc;
			var n = mode == HitCountMode.Total ? calc.totalHitQty : calc.hitQty;
			ctx.status = n.Compare(value, compare) ? CompStatus.COMPLETE : CompStatus.FAILURE;
		}

		/// <inheritdoc />
		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			return ctx.status.Get();
		}
	}
}
