/*
 * Control check that succeeds when the output's actionIndex equals index and fails otherwise. The
 * result is fixed in OnStart, and OnUpdate returns it through Get.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using pure.behavior;
	using pure.database.tree;
	
	[Tree("fx:action_index", ScriptUsage = ScriptUsage.ControlNode)]
	public sealed class FireFxCon_ActionIndex : FirefxAction
	{
		public int index;

		/// <inheritdoc />
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			ctx.status = output.actionIndex == index ? CompStatus.COMPLETE : CompStatus.FAILURE;
		}

		/// <inheritdoc />
		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			return ctx.status.Get();
		}
	}
}
