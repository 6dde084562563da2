/*
 * Plays a sound when the node starts. It marks itself complete, then hands the host, soundPart and
 * asset to a new PlaySoundJob; OnUpdate always reports success.
 */
namespace game.ai.firefx
{
	using game.ai.entity;
	using game.scene;
	using pure.assetdb;
	using pure.behavior;
	using pure.database.tree;
	using pure.utils.enumeration;
	using UnityEngine;
	using UnityEngine.Audio;
	
	[Tree("fx:sound", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxAct_Sound : FirefxAction
	{
		public string asset;
		public string soundPart;
		
		
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			ctx.status = CompStatus.COMPLETE;
			var aux = new PlaySoundJob();
			
			// The job is not stored, so this node never stops the sound it started.
			aux.Call(input.host, soundPart, asset);
		}

		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
		{
			return BehaviorStatus.Success;
		}
	}
}
