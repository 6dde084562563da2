/*
 * Writes the stopped flag into the host's attack collection as stopCameraLock, then reports
 * success on every update.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using game.ai.scenetree;
	using pure.behavior;
	using pure.database.tree;
	using UnityEngine;
	
	[Tree("fx:stopCameraFollow", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxAct_StopCameraFollow : FirefxAction
	{
		public bool stopped;
		
		
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			
			// Status is set to complete only in Normal process mode, but the flag is written in
			// every mode.
			if(input.mode == ProcessMode.Normal)
				ctx.status = CompStatus.COMPLETE;
			input.host.attackCollection.stopCameraLock = stopped;
		}
		
		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
		{
			return BehaviorStatus.Success;
		}
	}
}
