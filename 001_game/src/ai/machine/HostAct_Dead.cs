/*
 * Ends the host's death step at once. On start it marks the step complete, clears queued attacks
 * and removes the entity's buffs, and every update then reports success.
 */
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using UnityEngine;

namespace game.ai.machine {
	[CpxAction("hdead")]
	public class HostAct_Dead : CpxAction {
		protected override void OnStart(CpxInput input, CpxOutput output) {
			GetContext<RpxZero>(input).status = CompStatus.COMPLETE;
			var model = input.GetEntity<IModelEntity>();
			model.attackCollection.Clear();
			BuffCollection.Remove(model);
		}
		protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output) {
			return BehaviorStatus.Success;
		}
	}
}
