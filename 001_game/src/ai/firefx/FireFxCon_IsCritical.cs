/*
 * Condition that succeeds when output.result.isCritical equals compare. With compare true it
 * passes on critical hits; with false it passes on non-critical ones. The result is decided in
 * OnStart.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using pure.behavior;
	using pure.database.tree;
	
	[Tree("fx:is_critical_hit", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxCon_IsCritical : FirefxAction
	{

		public bool compare;

		/// <inheritdoc />
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			ctx.status
				= output.result.isCritical == compare
					? CompStatus.COMPLETE
					: CompStatus.FAILURE;
		}

		/// <inheritdoc />
		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			return ctx.status.Get();
		}
	}
}
