/*
 * Records the entity's current position and the blackboard destination as path source data for the
 * path finder, completing in a single step.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;
using game.ai.machine.vo;
using game.physic;

using UnityEngine;

namespace game.ai.machine
{
	[CpxAction("pathsourcepick")]
	public class AIAct_PathSourcePickup : CpxAction
	{
		protected override void OnStart(CpxInput input, CpxOutput output)
		{
			GetContext<RpxZero>(input).status = CompStatus.COMPLETE;
			// If no destination is stored, destiny keeps the default zero vector and is still
			// written.
			input.blackboard.TryGet(AIMachineParameter.BB_DESTINY, out Vector3 destiny);
			var data = new PathSourceData() { start = input.GetEntity<IModelEntity>().position, destiny = destiny };
			input.blackboard.Set(AIMachineParameter.BB_PATH_SOURCE_DATA, data);
		}

		protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
		{
			return BehaviorStatus.Success;
		}
	}
}
