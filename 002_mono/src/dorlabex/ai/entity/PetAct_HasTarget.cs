/*
 * Behavior-tree condition that compares value with whether the entity's Follow target itself holds
 * a Current target. It completes on a match, and fails on a mismatch or when there is no Follow
 * target.
 */
using game.ai.entity;
using game.physic;
using pure.database.tree;
using pure.utils.memory;
using pure.stateMachine.machine;
using pure.behavior;

using dorlabex.ai.entity;
namespace dorlabex.ai.entity{
    public class PetAct_HasTarget : CpxAction 
    {
	public bool value;

	protected override void OnStart(CpxInput input, CpxOutput output)
	{
		RpxContext context = GetContext<RpxZero>(input);
		IModelEntity owner = input.GetEntity<IModelEntity>().targets.Get(TargetType.Follow);
		if (owner == null)
		{
			context.status = CompStatus.FAILURE;
			return;
		}
		bool ownerHasTarget = owner.targets.Get(TargetType.Current) != null;
		// With value false, the node completes only when the owner has no target.
		context.status = ((ownerHasTarget != value) ? CompStatus.FAILURE : CompStatus.COMPLETE);
	}

	protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
	{
		return GetContext<RpxZero>(input).status.Get();
	}
    }
}
