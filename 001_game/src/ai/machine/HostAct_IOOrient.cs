/*
 * Faces the host toward its pending operation once, in OnStart. A Fire operation's world point
 * takes precedence over a Move operation's, and with neither pending the facing is left unchanged.
 * The action is complete after OnStart.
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
	[CpxAction("ai:hostIOOrient")]
	public class HostAct_IOOrient:CpxAction
	{
		protected override void OnStart(CpxInput input,CpxOutput output)
		{
			var model=input.GetEntity<IModelEntity>();
			var ctx=GetContext<RpxZero>(input);
			if(model.operation.TryGet(OperationCode.Fire,out var vo))
			{
				model.LookAt(vo.world);
				ctx.status=CompStatus.COMPLETE;
				return;
			}
			if(model.operation.TryGet(OperationCode.Move,out vo))
				model.LookAt(vo.world);
		
			ctx.status=CompStatus.COMPLETE;
		}
		protected override BehaviorStatus OnUpdate(CpxInput input,CpxOutput output)
		{
			return BehaviorStatus.Success;
		}
	}
}
