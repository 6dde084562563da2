/*
 * Action that marks its context COMPLETE as soon as it starts and reports Success on every update,
 * so it finishes without doing any other work.
 */
using pure.database.tree;
using pure.stateMachine.machine;
using pure.assetdb;
using pure.behavior;

namespace game.ai.machine
{
	[CpxAction("h:setTaskStatus")]
	public class HostAct_SetTaskStatus : CpxAction
	{
		public CompStatus value;
		protected override void OnStart( CpxInput input, CpxOutput output )
		{
			var ctx = this.GetContext<RpxZero>( input );
			ctx.status = CompStatus.COMPLETE;
		}
		protected override BehaviorStatus OnUpdate( CpxInput input, CpxOutput output )
		{
			return BehaviorStatus.Success;
		}
	}
}
