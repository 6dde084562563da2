/*
 * Completes in OnStart without changing any entity state, and every update reports success, so a
 * tree node using it passes straight through.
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
	[CpxAction("ai:hostResetAutoMode")]
	public class HostAct_ResetAutoMode:CpxAction
	{
		protected override void OnStart(CpxInput input,CpxOutput output)
		{
			var ctx=GetContext<RpxZero>(input);
			ctx.status=CompStatus.COMPLETE;
			Debug.LogError("is server function");
		}
		
		protected override BehaviorStatus OnUpdate(CpxInput input,CpxOutput output)
		{
			return BehaviorStatus.Success;
		}
	}
}
