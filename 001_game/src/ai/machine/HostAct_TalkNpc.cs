/*
 * Action that, on start, passes the id of the host's current target to BridgeCallLua.TalkNpc and
 * then completes immediately.
 */
using game.ai.entity;
using game.lua;
using pure.database.tree;
using pure.stateMachine.machine;
using pure.assetdb;
using pure.behavior;

namespace game.ai.machine
{
	[CpxAction("htalknpc", ScriptUsage.EditorAndMobile)]
	public class HostAct_TalkNpc : CpxAction
	{
		protected override void OnStart( CpxInput input, CpxOutput output )
		{
			var me = input.GetEntity<IModelEntity>();
			// The current target is used without a null check, so it must already be set before
			// this node runs.
			BridgeCallLua.TalkNpc( me.targets.Get( TargetType.Current ).id );
			var ctx = this.GetContext<RpxZero>( input );
			ctx.status = CompStatus.COMPLETE;
		}
		protected override BehaviorStatus OnUpdate( CpxInput input, CpxOutput output )
		{
			return BehaviorStatus.Success;
		}
	}
}
