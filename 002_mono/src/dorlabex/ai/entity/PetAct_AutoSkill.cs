/*
 * Behavior-tree action that makes sure an entity has a queued attack. It fails on safe terrain and
 * completes at once if an attack is already queued. Otherwise it asks BridgeSkillUtils for an
 * automatic skill, aims that skill at the HostFocus target and turns the entity toward it when
 * there is one.
 */
using UnityEngine;
using game.ai.machine.vo;
using game.ai.entity;
using game.physic;
using pure.behavior;
using pure.database.tree;
using pure.utils.mathTools;
using pure.utils.memory;
using pure.stateMachine.machine;
using game.lua;

using dorlabex.ai.entity;
namespace dorlabex.ai.entity{
    public class PetAct_AutoSkill : CpxAction 
    {
	protected override void OnStart(CpxInput input, CpxOutput output)
	{
		RpxContext context = GetContext<RpxZero>(input);
		IModelEntity entity = input.GetEntity<IModelEntity>();
		if ((entity.terrain & TerrainLayer.Safe) != 0)
		{
			context.status = CompStatus.FAILURE;
			return;
		}
		AttackVOCollection attackCollection = entity.attackCollection;
		// An attack that is already queued is left as it is, and the node completes.
		if (attackCollection.next != null)
		{
			context.status = CompStatus.COMPLETE;
			return;
		}
		AttackVO vo;
		if (BridgeSkillUtils.TryAutoSkill(entity.id, 1, 1, out vo))
		{
			// HostFocus may be empty; the skill is still queued, just without a target.
			vo.target = entity.targets.Get(TargetType.HostFocus);
			attackCollection.Add(vo);
			if (vo.target != null)
			{
				entity.LookAt(vo.target);
			}
			context.status = CompStatus.COMPLETE;
		}
		else
		{
			context.status = CompStatus.FAILURE;
		}
	}

	protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
	{
		return GetContext<RpxZero>(input).status.Get();
	}
    }
}
