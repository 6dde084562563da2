/*
 * Action that leads the host to a teleport toward the next scene of the pending go-scene task.
 * OnStart accomplishes the task if the host has already arrived. Otherwise it picks the nearest
 * matching teleport, or aborts the task when there is none. Updates set the teleport as the
 * destination with move mode 2 after a short frame delay. The action completes once the host is
 * inside the teleport's area, but the task is neither accomplished nor removed here. OnStop calls
 * the Lua exit hook.
 */
using System.Collections.Generic;
using game.ai.auxliliary;
using game.ai.entity;
using game.manager;
using game.mono;
using game.mono.mono;
using game.scene;
using UnityEngine;
using pure.database;
using pure.database.tree;
using pure.stateMachine.machine;
using game.physic;
using pure.utils.memory;
using pure.assetdb;
using pure.behavior;
using game.mono.range;

namespace game.ai.machine
{
	[CpxAction("h:taskGoScene")]
	public class HostAct_TaskGoScene : HostAct_TaskCore
	{
		private sealed class Context : HostAct_TaskCore.TaskContext
		{
			internal Teleport_Dll target;

			internal HostTask_GoScene task;

			internal int frame;

			protected override void on_clean()
			{
				this.target = null;
				this.task = null;
				this.frame = 0;
			}
		}
		#region tools

		class TeleportComparer : ArrayObjectComparer<Teleport_Dll> {
			internal Vector3 pos;
			/// <summary>
			/// Never returns 0, so equal distances sort as greater; the sort only needs the nearest
			/// teleport to land at index 0.
			/// </summary>
			protected override int CompareUnit( Teleport_Dll x, Teleport_Dll y ) {
				var xpos = x.transform.position;
				var ypos = y.transform.position;
				if ((xpos-pos).sqrMagnitude<(ypos-pos).sqrMagnitude) {
					return -1;
				}
				return 1;
			}

			
		}
		private static readonly TeleportComparer s_comparer = new TeleportComparer();
		private static Teleport_Dll get_teleport( IModelEntity model, HostTask_GoScene task ) {
			// A next value of -1 means no teleport is looked for, and tryget_task then aborts the
			// task.
			if (task.next == -1) {
				return null;
			}
			// The pooled list is released when the using block ends, after the nearest entry is
			// taken; sorting is skipped when only one teleport matches.
			using (RecycleListVO<Teleport_Dll> vo=default( RecycleListVO<Teleport_Dll> )) {
				var list = vo.list;
				Teleport_Dll target = null;
				if ( EntityManager.FindTeleport( model, task.next, list ) ) {
					if (list.Count>1) {
						s_comparer.pos = model.position;
						list.Sort( s_comparer );
					}
					target = list[0];
				}
				return target;
			}
		}
		private static bool tryget_task( IModelEntity model, out HostTask_GoScene task, out Teleport_Dll tel ) {
			task = HostTaskManager.Peek<HostTask_GoScene>();
			tel = null;
			if (null == task) {
				return false;
			}
			if (task.Arrived()) {
				task.Accomplish();
				HostTaskManager.Remove( task );
				
				return false;
			}
			tel = get_teleport( model, task );
			// This is Unity's object truth test, so a destroyed teleport also counts as missing
			// and aborts the task.
			if (!tel) {
				task.Abort();
				HostTaskManager.Remove( task );
				return false;
			}
			task.Start();
			return true;
		}

		protected override void OnStart( CpxInput input, CpxOutput output )
		{
			var ctx = this.GetContext<HostAct_TaskGoScene.Context>( input );

			var model = input.GetEntity<IModelEntity>();
			if ( !tryget_task( model, out ctx.task, out ctx.target ) ) {
				ctx.status = CompStatus.COMPLETE;
				return;
			}
			ctx.frame = 0;
			this.CallLuaEnter( ctx.task );
			ctx.status = CompStatus.RUNING;
		}

		#endregion

		private static bool update_frame( Context ctx, CpxInput input ) {
			if (ctx.frame++==3) {
				input.blackboard.Set( AIMachineParameter.BB_DESTINY, ctx.target.transform.position );
				input.GetParam().SetInt( AIMachineParameter.MOVE_MODE, 2 );
			}
			return ctx.frame >= 3;
		}

		private static bool in_range( IModelEntity entity, Teleport_Dll tel ) {
			if (tel.range.mode !=RangeMode.Round) {
				return tel.InArea( entity.position );
			}
			// Round ranges need the host 0.3 units inside the radius, so radius 2 requires a
			// distance under 1.7; other shapes use the teleport's own area test.
			return (tel.transform.position - entity.position).magnitude < (tel.range.radius - 0.3);
		}
		private static void move_next( Context ctx, CpxInput input, IModelEntity model ) {
			if (ctx.status!=CompStatus.RUNING) {
				return;
			}
			if (ctx.task.GetStatus() == CompStatus.FAILURE) {
				input.GetParam().SetInt( AIMachineParameter.MOVE_MODE, 0 );
				ctx.status = CompStatus.COMPLETE;
			} else if((ctx.status==CompStatus.RUNING)) {
				if (update_frame(ctx, input)) {
					if (in_range( model, ctx.target )) {
						input.GetParam().SetInt( AIMachineParameter.MOVE_MODE, 0 );
						ctx.status = CompStatus.COMPLETE;
					}
				}
			}
		}
		protected override BehaviorStatus OnUpdate( CpxInput input, CpxOutput output )
		{
			var ctx = this.GetContext<Context>( input );
			var model = input.GetEntity<IModelEntity>();
			move_next(ctx,input,model);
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
