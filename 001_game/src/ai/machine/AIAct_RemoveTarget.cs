/*
 * Clears the entity's target slot of the configured type and completes in the same start call;
 * OnUpdate then always reports success.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;

namespace game.ai.machine
{
	[CpxAction("ai:removeTarget")]
	public class AIAct_RemoveTarget : CpxAction
	{
		public TargetType targetType;

		protected override void OnStart(CpxInput input, CpxOutput output)
		{
			var ent = input.GetEntity<IModelEntity>();
			var ctx = GetContext<RpxZero>(input);
			ctx.status = CompStatus.COMPLETE;
			ent.targets.Set(targetType, null);
		}

		protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
		{
			return BehaviorStatus.Success;
		}
	}
}
