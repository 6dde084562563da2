/*
 * Checks once, on start, whether the entity's Aux_Host data reports executed. The step completes
 * when that matches value and fails otherwise; an entity without Aux_Host data counts as not
 * executed.
 */
using game.ai.auxliliary;
using game.ai.entity;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;

namespace game.ai.machine {
	[CpxAction("hexecuted")]
	public class HostAct_HostExecuted : CpxAction {
		public bool value;
		protected override void OnStart (CpxInput input, CpxOutput output) {
			var model = input.GetEntity<IModelEntity>();
			var host = model.data as Aux_Host;
			var executed = host != null && host.executed;
			GetContext<RpxZero>(input).status = executed == value ? CompStatus.COMPLETE : CompStatus.FAILURE;
		}

		protected override BehaviorStatus OnUpdate (CpxInput input, CpxOutput output) {
			return (GetContext<RpxZero>(input)).status.Get();
		}
	}
}
