/*
 * Action that walks the host toward the entity of the pending go-entity task. OnStart takes the
 * task from HostTaskManager and makes its entity the current target. If the host is already there
 * it finishes; otherwise it starts running and calls the Lua enter hook. Each update waits a few
 * frames, writes the destination and move mode, and checks arrival. The task is dropped if it
 * fails, is aborted, or the current target changes. OnStop calls the Lua exit hook.
 */
using game.ai.entity;
using game.mono.data;
using game.physic;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.assetdb;
using pure.behavior;

namespace game.ai.machine
{
	[CpxAction("h:taskGoEntity")]
	public sealed class HostAct_TaskGoEntity : HostAct_TaskCore
	{
		private sealed class Context : HostAct_TaskCore.TaskContext
		{
			internal HostTask_GoEntity task;

			internal IModelEntity target;

			internal int frame;

			protected override void on_clean()
			{
				target = null;
				task = null;
				frame = 0;
			}
		}

		#region tools
		/// <summary>
		/// Tasks that are already finished, or whose target cannot be resolved, are removed from
		/// the manager so the next Peek sees a fresh task; only a usable task is started.
		/// </summary>
		private static bool tryget_task( out HostTask_GoEntity task, out IModelEntity target ) {
			target = null;
			task = HostTaskManager.Peek<HostTask_GoEntity>();
			if (null == task) {
				return false;
			}
			if (task.GetStatus() == CompStatus.FAILURE||task.GetStatus()== CompStatus.COMPLETE) {
				HostTaskManager.Remove( task );
				return false;
			}
			if ( task.TryGetTarget( out target ) ) {
				task.Start();
				return true;
			}
			HostTaskManager.Remove( task );
			return false;
		}
		#endregion

		protected override void OnStart( CpxInput input, CpxOutput output )
		{
			var ctx = this.GetContext<HostAct_TaskGoEntity.Context>( input );

			var model = input.GetEntity<IModelEntity>();
			if ( !tryget_task( out ctx.task, out ctx.target ) ) {
				ctx.status = CompStatus.COMPLETE;
				return;
			}
			model.targets.Set( TargetType.Current, ctx.target );
			// Arriving on start accomplishes the task, faces the target and marks it selected if
			// it is an NPC, without ever issuing a move.
			if ( is_arrive( model, ctx.target ) ) {
				ctx.task.Accomplish();
				HostTaskManager.Remove( ctx.task );
				model.LookAt( ctx.target );
				select_npc(ctx.target);
				ctx.status = CompStatus.COMPLETE;
			} else {
				ctx.frame = 0;
				this.CallLuaEnter( ctx.task );
				ctx.status = CompStatus.RUNING;
			}
		}

		private static void select_npc(IModelEntity en) {
			const EntityType _entityType = EntityType.Npc;
			if ((_entityType & en.entityType) != EntityType.None) {
				switch(en.mode) {
				case ActionMode.Idle:
					en.mode = ActionMode.IdleSelected;
					break;
				case ActionMode.Execute:
					en.mode = ActionMode.ExecuteSelected;
					break;
				}
			}
		}

		/// <summary>
		/// An IAuxSidePosition attachment gives a fixed stand point that the host must be within
		/// 0.1 units of. Otherwise the target's nearby range decides; with neither, the host never
		/// counts as arrived.
		/// </summary>
		private static bool is_arrive( game.physic.IMovable model, IModelEntity target ) {
			var attach = target.GetAttach<IAuxSidePosition>();
			if (null != attach) {
				return (attach.position - model.position).magnitude < 0.1f;
			}
			var nearby = target.nearbyData;
			if (null == nearby) return false;
			return nearby.range.InRange( model.position, target.position );
		}
		private static bool update_frame( Context ctx, CpxInput input ) {
			// Post-increment trace from frame 0: the third call returns true, so arrival is
			// checked from then on. The fourth call sees 3 and writes the destination with move
			// mode 4.
			if (ctx.frame++==3) {
				input.blackboard.Set( AIMachineParameter.BB_DESTINY, ctx.target.position );
				input.GetParam().SetInt( AIMachineParameter.MOVE_MODE, 4 );
			}
			return ctx.frame >= 3;
		}
		private static void tick(  Context ctx, CpxInput input, IModelEntity model ) {
			if (ctx.status != CompStatus.RUNING) {
				return;
			}
			if (ctx.task.GetStatus() == CompStatus.FAILURE) {
				input.GetParam().SetInt( AIMachineParameter.MOVE_MODE, 0 );
				ctx.status = CompStatus.COMPLETE;
			} else if( ctx.status == CompStatus.RUNING ){
				if (update_frame(ctx, input)) {
					if ( is_arrive( model, ctx.target ) ) {
						input.GetParam().SetInt( AIMachineParameter.MOVE_MODE, 0 );
						ctx.task.Accomplish();
						HostTaskManager.Remove( ctx.task );
						ctx.status = CompStatus.COMPLETE;
						return;
					}
				}
				// If something else replaced the current target, the task is aborted and then
				// removed by the status check just below.
				if (model.targets.Get(TargetType.Current)!=ctx.target) {
					ctx.task.Abort();
				}
				if (ctx.task.GetStatus()!=CompStatus.RUNING) {
					HostTaskManager.Remove( ctx.task );
					ctx.status = CompStatus.COMPLETE;
				}
			}
		}
		protected override BehaviorStatus OnUpdate( CpxInput input, CpxOutput output )
		{
			var ctx = this.GetContext<HostAct_TaskGoEntity.Context>( input );

			var model = input.GetEntity<IModelEntity>();
			tick(ctx, input, model);
			return ctx.status.Get();
		}

		protected override void OnStop( CpxInput input, CpxOutput output )
		{
			var ctx = this.GetContext<HostAct_TaskGoEntity.Context>( input );
			this.CallLuaExit( ctx.task );
			base.OnStop( input, output );
		}
	}
}
