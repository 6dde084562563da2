/*
 * Sets bulletUnlocked on the input's controller and completes at once; OnUpdate always succeeds.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using pure.behavior;
	using pure.database.tree;
	
	using UnityEngine;
	
	[Tree("fx:unlock_bullet", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxAct_UnlockBullet : FirefxAction
	{
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			// The flag is only ever set to true here; this node never clears it.
			input.ctrl.bulletUnlocked = true;
			ctx.status = CompStatus.COMPLETE;
		}
		
		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
		{
			return BehaviorStatus.Success;
		}
	}
}
