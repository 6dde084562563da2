/*
 * Server-tagged tree action that, on start, calls BridgeCallLua.PickDrop with the preset target's
 * id and the host's id, skipping a null target, then marks its context complete. Unlike the
 * collect action, it reads presetTarget from the input itself rather than from input.ctrl.
 */
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using game.ai.client;
using game.lua;

namespace game.ai.firefx
{
	[Tree("fx:server_pick", ScriptUsage.Server)]
	public sealed class FireFxServer_NotifyPicker : FirefxAction
	{
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var e = input.presetTarget;
			if (e != null)
				BridgeCallLua.PickDrop(e.id, input.host.id);
			GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
		}

		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output) { return BehaviorStatus.Failure; }
	}
}
