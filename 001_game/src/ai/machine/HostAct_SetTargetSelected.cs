/*
 * Behavior-tree action that, on start, toggles the selection state of the host's current target if
 * that target is an NPC, and then finishes. With value true it moves Idle to IdleSelected and
 * Execute to ExecuteSelected; with false it reverses those; any other mode is left as it is.
 */
using game.ai.auxliliary;
using game.ai.entity;
using game.mono;
using game.mono.data;
using pure.database.tree;
using pure.stateMachine.machine;
using game.mono.mono;
using pure.assetdb;
using pure.behavior;
using UnityEngine;

namespace game.ai.machine
{
	[CpxAction("ai:hostSetTargetSelected", ScriptUsage.EditorAndMobile)]
	public class HostAct_SetTargetSelected : CpxAction
	{
		public bool value;
		protected override void OnStart( CpxInput input, CpxOutput output )
		{
			var me = input.GetEntity<IModelEntity>();
			var target = me.targets.Get( TargetType.Current );
			if (null != target) {
				this.select_npc( target );
			}
			// The context is marked COMPLETE whether or not a target existed, so a missing target
			// never stalls the node.
			var ctx = this.GetContext<RpxZero>( input );
			ctx.status = CompStatus.COMPLETE;
		}

		private void select_npc( IModelEntity en ) {
			var _entityType = en.entityType;
			if ((_entityType & EntityType.Npc) == EntityType.None) {
				return;
			}
			if (value) {
				switch (en.mode) {
				case ActionMode.Idle:
					en.mode = ActionMode.IdleSelected;
					break;
				case ActionMode.Execute:
					en.mode = ActionMode.ExecuteSelected;
					break;
				}
			} else {
				switch (en.mode) {
				case ActionMode.IdleSelected:
					en.mode = ActionMode.Idle;
					break;
				case ActionMode.ExecuteSelected:
					en.mode = ActionMode.Execute;
					break;
				}
			}
		}
		protected override BehaviorStatus OnUpdate( CpxInput input, CpxOutput output )
		{
			return BehaviorStatus.Success;
		}
	}
}
