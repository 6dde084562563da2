/*
 * Action that moves the host to the point of the pending go-position or go-region task. OnStart
 * resolves the point and either starts the task or completes at once. Updates set the destination
 * with move mode 2 after a short frame delay, and finish when the host is within 0.1 units on two
 * axes. Cleaning the context removes any task still held, and OnStop calls the Lua exit hook.
 */
using game.ai.auxliliary;
using game.ai.entity;
using game.mono;
using game.physic;
using UnityEngine;
using pure.database.tree;
using pure.stateMachine.machine;
using pure.utils.mathTools;
using pure.assetdb;
using pure.behavior;

namespace game.ai.machine
{
	[CpxAction("h:taskGoPosition")]
	public class HostAct_TaskGoPosition : HostAct_TaskCore
	{
		private sealed class Context : HostAct_TaskCore.TaskContext
		{
			internal Vector3 position;

			internal HostTask task;

			internal int frame;

			protected override void on_clean()
			{
				this.frame = 0;
				this.position = Vector3.zero;
				if (null != this.task) {
					HostTaskManager.Remove( this.task );
				}
				this.task = null;
			}
		}

		#region tools
		private static bool update_frame( Context ctx, CpxInput input ) {
			if (ctx.frame++==3) {
				input.blackboard.Set( AIMachineParameter.BB_DESTINY, ctx.position );
				input.GetParam().SetInt( AIMachineParameter.MOVE_MODE, 2 );
			}
			return ctx.frame >= 3;
		}
		/// <summary>
		/// Only the first queued task is looked at, and other task types yield no task. A region
		/// with no point, or a finished task, ends the action but stays in the context for cleanup.
		/// A host already within 0.1 units accomplishes and removes the task.
		/// </summary>
		private static bool tryget_task( IMovable model, out HostTask task, out Vector3 pos ) {
			pos = Vector3.zero;
			task = HostTaskManager.Peek();
			var ptask = task as HostTask_GoPosition;
			if (null != ptask) {
				pos = ptask.position;
			} else {
				var rtask = task as HostTask_GoRegion;
				if (null == rtask) {
					task = null;
					return false;
				}
				if (!rtask.GetPosition(out pos)) {
					return false;
				}
			}
			if (task.GetStatus() == CompStatus.COMPLETE||task.GetStatus() == CompStatus.FAILURE) {
				return false;
			}
			var od = model.position - pos;
			if ( od.magnitude < 0.1f ) {
				task.Accomplish();
				HostTaskManager.Remove( task );
				return false;
			}
			task.Start();
			return true;
		}
		#endregion

		private static void move_next( Context ctx, CpxInput input, IMovable model ) {
			if (ctx.status != CompStatus.RUNING) {
				return;
			}
			if (ctx.task.GetStatus() == CompStatus.FAILURE) {
				input.GetParam().SetInt( AIMachineParameter.MOVE_MODE, 0 );
				ctx.status = CompStatus.COMPLETE;
				return;

			} else if (update_frame( ctx, input )) {
				// The arrival check goes through ToVec2, so only two of the three axes count here,
				// unlike the full 3D distance used in tryget_task.
				if (((model.position - ctx.position).ToVec2()).magnitude < 0.1) {
					input.GetParam().SetInt( AIMachineParameter.MOVE_MODE, 0 );
					ctx.task.Accomplish();
					HostTaskManager.Remove( ctx.task );
					ctx.status = CompStatus.COMPLETE;
					return;
				}
			}
			// Any status other than RUNING, such as an abort from elsewhere, ends the action and
			// removes the task.
			if (ctx.task.GetStatus() != CompStatus.RUNING) {
				HostTaskManager.Remove( ctx.task );
				ctx.status = CompStatus.COMPLETE;
			}
		}

		
		protected override void OnStart( CpxInput input, CpxOutput output )
		{
			var ctx = this.GetContext<Context>( input );
			if (!tryget_task(input.GetEntity<IModelEntity>(), out ctx.task, out ctx.position)) {
				ctx.status = CompStatus.COMPLETE;
			} else {
				ctx.frame = 0;
				this.CallLuaEnter( ctx.task );
				ctx.status = CompStatus.RUNING;
			}
		}
		protected override BehaviorStatus OnUpdate( CpxInput input, CpxOutput output )
		{
			var ctx = this.GetContext<Context>( input );
			var model = input.GetEntity<IModelEntity>();
			move_next(ctx, input, model);
			return ctx.status.Get();
		}

		protected override void OnStop( CpxInput input, CpxOutput output )
		{
			var ctx = this.GetContext<Context>( input );
			this.CallLuaExit( ctx.task );
			base.OnStop( input, output );
		}
	}
}
