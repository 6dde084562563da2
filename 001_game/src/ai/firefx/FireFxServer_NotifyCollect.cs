/*
 * Server-tagged tree action that, on start, calls BridgeCallLua.Collect with the id of the
 * control's preset target when that target's data is an Aux_Npc, then marks its context complete.
 * OnUpdate returns Failure in every case.
 */
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using game.ai.client;
using game.ai.entity;
using game.lua;

namespace game.ai.firefx
{
	[Tree("fx:server_collect", ScriptUsage.Server)]
	public sealed class FireFxServer_NotifyCollect : FirefxAction
	{
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var e = input.ctrl.presetTarget;
			if (e != null && e.data is Aux_Npc)
				BridgeCallLua.Collect(e.id);
			GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
		}

		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) { return BehaviorStatus.Failure; }
	}
}
