/*
 * Tries once, in OnStart, to pick up the drop that is the entity's current target. A host entity
 * picks for itself; any other entity picks on behalf of its Follow target, then clears its own
 * current target whenever that target carries drop data, whether picked or not. Targets whose data
 * is not a drop are ignored. The action completes immediately.
 */
using pure.behavior;
using pure.database.tree;
using game.ai.entity;
using pure.stateMachine.machine;
using UnityEngine;
using pure.stateMachine;
using pure.utils.input;
using pure.utils.mathTools;

namespace game.ai.machine
{
	[CpxAction("ai:hostPickDrop")]
	public class HostAct_PickDrops:CpxAction
	{
		protected override void OnStart(CpxInput input,CpxOutput output)
		{
			var model=input.GetEntity<IModelEntity>();
			
			var target=model.targets.Get(entity.TargetType.Current);
			if(target!=null)
				pick_drop(model,target);
			
			var ctx=GetContext<RpxZero>(input);
			ctx.status=CompStatus.COMPLETE;
		}
		
		static void pick_drop(IModelEntity model,IModelEntity en)
		{
			var checker=model;
			var follow_model=false;
			if(!checker.isHost)
			{
				checker=model.targets.Get(entity.TargetType.Follow);
				follow_model=true;
			}
			if(checker!=null)
			{
				var drop=en.data as Aux_Drop;
				if(drop!=null)
				{
					if(drop.Check(checker,DropCheckMode.Default))
					{
						drop.Pick(checker);
					}
					if(follow_model)
						model.targets.Set(entity.TargetType.Current,null);
				}
			}
		}
		
		protected override BehaviorStatus OnUpdate(CpxInput input,CpxOutput output)
		{
			return BehaviorStatus.Success;
		}
	}
}
