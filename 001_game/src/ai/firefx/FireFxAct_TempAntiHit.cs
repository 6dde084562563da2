/*
 * Gives the resolved target a timed anti-hit entry, keyed by the attacking controller's uuid and
 * expiring at now plus duration. The node completes immediately whatever the outcome.
 */
using pure.assetdb;
namespace game.ai.firefx
{
	using game.ai.entity;
	using game.ai.scenetree;
	using pure.behavior;
	using pure.database.tree;
	using pure.utils.debug;
	
	[Tree("fx:temp_antihit", ScriptUsage = ScriptUsage.ActionNode)]
	public sealed class FireFxAct_TempAntiHit : FirefxAction
	{
		public TargetObject target;
		public float duration;
		public int antiHit;
		
		protected override void OnStart(FireFxInput input, FireFxOutput output)
		{
			var ctx = GetContext<DefaultContext>(input);
			ctx.status = CompStatus.COMPLETE;
			// A missing target, or one without data, is logged and skipped.
			if(!target.TryGet<IModelEntity>(input.host, out var entity) || entity.data == null)
			{
				GlobalLogger.Error($"target :{target.mode}, {target.id} is lost");
				return;
			}
			
			var atk = input.ctrl?.vo;
			// With no controller or no vo, nothing is added.
			if(atk != null)
			{
				entity.antiHit.Add(atk.uuid, antiHit, input.now + duration);
			}
		}
		protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
		{
			return BehaviorStatus.Success;
		}
	}
}
