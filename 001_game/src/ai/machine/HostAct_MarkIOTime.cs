/*
 * Stamps the entity's current time as the operation's last-operation time when the action starts.
 * It then stays running, so the stamp is taken once per entry into this state rather than on every
 * frame.
 */
using pure.behavior;
using pure.database.tree;
using game.ai.entity;
using pure.stateMachine.machine;
using game.physic;
using UnityEngine;
using pure.stateMachine;
using game.manager;

namespace game.ai.machine
{
	/// <summary>
	/// 标记操作时间
	/// </summary>
	[CpxAction("ai:mark_io_time")]
	public class HostAct_MarkIOTime:CpxAction
	{	
		protected override void OnStart(CpxInput input,CpxOutput output)
		{
            var ctx=GetContext<RpxZero>(input);
			ctx.status=CompStatus.RUNING;
			var model=input.GetEntity<IModelEntity>();
			model.operation.lastOptTime=model.time;
		}
		protected override BehaviorStatus OnUpdate(CpxInput input,CpxOutput output)
		{
            return BehaviorStatus.Running;
		}
	}
}
