/*
 * Turns the entity to face the next queued attack's position, finishing in OnStart. A zero
 * position counts as unset and is skipped, so an attack aimed exactly at the world origin does not
 * rotate the entity.
 */
using pure.behavior;
using pure.database.tree;
using game.ai.entity;
using pure.stateMachine.machine;
using game.physic;
using UnityEngine;
using pure.stateMachine;

namespace game.ai.machine
{
	/// <summary>
	/// 看向技能方向
	/// </summary>
	[CpxAction("ai:hostLookAtAttackVo")]
	public class HostAct_LookAtAttackVO:CpxAction
	{
		protected override void OnStart(CpxInput input,CpxOutput output)
		{
			var ctx=GetContext<RpxZero>(input);
			var entity=input.GetEntity<entity.IModelEntity>();
			ctx.status=CompStatus.COMPLETE;
			var attack=entity.attackCollection.next;
			if(attack!=null && attack.position!=Vector3.zero)
			    entity.LookAt(attack.position);
		}
		protected override BehaviorStatus OnUpdate(CpxInput input,CpxOutput output)
		{
			return BehaviorStatus.Success;
		}
	}
}
