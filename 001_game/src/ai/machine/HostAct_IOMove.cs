/*
 * Turns the host's Move operation into a movement mode and a destination, checking once per
 * update. OnStart clears the stored moving flag. Each OnUpdate calls move_next, which compares bit
 * 4 of the operation's io flags with the value seen on the previous update. While the bit is set,
 * the destination is refreshed. When the bit drops, the release is classified; bit 2 leads to
 * on_click, which raycasts under the mouse to choose either a target entity or a ground point. The
 * action never completes by itself.
 */
using UnityEngine;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.behavior;
using pure.utils.input;
using game.manager;
using game.physic;
using pure.utils.mathTools;
using pure.database.tree;

namespace game.ai.machine
{
	/// <summary>
	/// 处理角色的移动操作
	/// </summary>
	[CpxAction("hioMove")]
	public class HostAct_IOMove:CpxAction
	{
		class Context:RpxContext
		{
			/// <summary>
			/// Bit 4 of the io flags as seen on the previous update, so move_next can tell a press
			/// or release edge from a held or idle state.
			/// </summary>
			internal bool moving;
		}
		
		protected override void OnStart(CpxInput input,CpxOutput output)
		{
			var ctx=GetContext<Context>(input);
			ctx.moving=false;
			ctx.status=CompStatus.RUNING;
		}

		/// <summary>
		/// Entity-type bit mask: a clicked entity becomes the attack target only if its type shares
		/// a bit with this mask, so a value of 0 turns every click into a move.
		/// </summary>
		public entity.EntityType clickTargetType;
		
		/// <summary>
		/// Returns null when the pointer is over UI, when the camera is missing or its projection
		/// contains NaN, or when no hit qualifies. RaycastAll results come in undefined order, so
		/// the entity returned is the first qualifying one in array order, not the nearest.
		/// </summary>
		static entity.IModelEntity raycast_undermouse()
		{
			if(entity.SceneIO.IsOverUI())
				return null;
			var pos=(Vector2)Input.mousePosition;
			
			var cam=SceneCenter.mainCamera;
			if(cam==null || cam.projectionMatrix.IsNaN())
				return null;
			var hits=Physics.RaycastAll(cam.ScreenPointToRay(pos),1000.0f,98304);
			entity.IModelEntity model=null;
			for(var i=0;i<hits.Length;++i)
			{
				// Walks up from the hit collider to a retriever component; a collider without one
				// yields null and is skipped.
				var candidate=hits[i].collider.GetComponentInParent<entity.IEntityRetriver>()?.entity;
				if(candidate!=null && candidate!=SceneCenter.followTarget && candidate.interactive)
				{
					model=candidate;
					break;
				}
			}
			return model;
		}
		
		void on_click(entity.OperationVO io,entity.IModelEntity model,CpxInput input)
		{
			var raycast=raycast_undermouse();
			var controller=input.control;
			// Example: with clickTargetType 0b0110 and an entity type of 0b0100, the two share a
			// bit, so that entity becomes the current target with mode 4.
			if(raycast!=null && (raycast.entityType&clickTargetType)!=0)
			{ //攻击目标
				model.targets.Set(entity.TargetType.Current,raycast);
				controller.GetParam().SetInt(AIMachineParameter.MOVE_MODE,4);
			}
			else
			{ //移动点
				controller.GetParam().SetInt(AIMachineParameter.MOVE_MODE,2);
				controller.blackboard.Set(AIMachineParameter.BB_DESTINY,io.world);
			}
		}
		
		void move_next(Context ctx,entity.IModelEntity model,CpxInput input)
		{
			// Without a pending Move operation nothing is written, and the stored moving flag
			// keeps its old value.
			if(!model.operation.TryGet(entity.OperationCode.Move,out var io))
				return;
			var moving=(((int)io.io&4)!=0);
			if(moving)
			{
				if(!ctx.moving)
					input.GetParam().SetInt(AIMachineParameter.MOVE_MODE,1);
				input.blackboard.Set(AIMachineParameter.BB_DESTINY,io.world);
			}
			else
			{
				// The release handling runs once, on the update where the bit drops; while the
				// entity stays idle, nothing is written.
				if(ctx.moving)
				{
					if(((int)io.io&2)!=0) //按键带来的位移运行
						on_click(io,model,input);
					else if(io.io==IOAction.None)
						input.GetParam().SetInt(AIMachineParameter.MOVE_MODE,0);
					else
					{
						// Any other flag combination keeps the operation's world point as the
						// destination, with mode 3.
						input.blackboard.Set(AIMachineParameter.BB_DESTINY,io.world);
						input.GetParam().SetInt(AIMachineParameter.MOVE_MODE,3);
					}
				}
			}
			ctx.moving=moving;
		}
		
		protected override BehaviorStatus OnUpdate(CpxInput input,CpxOutput output)
		{
			var ctx=GetContext<Context>(input);
			var model=input.GetEntity<entity.IModelEntity>();
			move_next(ctx,model,input);
			// Status stays RUNING as set in OnStart, so this action runs until its parent leaves
			// it.
			return ctx.status.Get();
		}
	}
}
