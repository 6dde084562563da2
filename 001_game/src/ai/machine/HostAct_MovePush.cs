/*
 * Pushes the host toward the destination on its runtime controller's blackboard, leaving all
 * movement to a PushMoveRunner. OnStart sets up the runner with the entity's speed, turns animator
 * updates on and passes get_destiny as the callback that reads the destination. OnUpdate only
 * advances the runner and always reports Running. The runner is exited when the context is
 * cleaned.
 */
using UnityEngine;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.behavior;
using pure.utils.input;
using game.manager;
using game.physic;
using pure.utils.mathTools;
using pure.assetdb;
using pure.utils.memory;
using game.ai.entity;
using game.ai.runner;
using pure.utils.animation;
using pure.database.tree;

namespace game.ai.machine
{
	[CpxAction("hpushmove")]
	public class HostAct_MovePush:CpxAction
	{
		public string notifier;
		public float notifyInterval=0.1f;
		public float forcast=0.1f;
		
		class Context:RpxContext
		{
			internal readonly PushMoveRunner runner=new PushMoveRunner();
			
			void clear()
			{
				runner.Exit();
			}

			protected override void Clean()
			{
				base.Clean();
				clear();
			}
		}
		
		
		/// <summary>
		/// Returns false with a zero vector when there is no runtime controller, no blackboard, or
		/// no BB_DESTINY entry.
		/// </summary>
		static bool get_destiny(IModelEntity entity,out Vector3 dst)
		{
			dst=default;
			var ctx=entity.runtimeController;
			if(ctx==null)
				return false;
			return ctx.blackboard?.TryGet<Vector3>(AIMachineParameter.BB_DESTINY,out dst)??false;
		}
		
		protected override void OnStart(CpxInput input,CpxOutput output)
		{
			var entity=input.GetEntity<IModelEntity>();
			var ctx=GetContext<Context>(input);
			ctx.status=CompStatus.RUNING;
			ctx.runner
				.SetEntity(entity,entity.speed)
				.SetUpdateAnimator(true)
				.SetGetDestinyCallBack(get_destiny)
				.Enter()
			;
		}
		
		protected override BehaviorStatus OnUpdate(CpxInput input,CpxOutput output)
		{
			var ctx=GetContext<Context>(input);
			ctx.runner.Update(input.now);
			return BehaviorStatus.Running;
		}
	}
}
