/*
 * Slides the host in a straight line toward the blackboard's BB_DESTINY point using the nav
 * scene's push test, without path finding. Start captures the entity, its speed source and the
 * start time, then faces the destination; if no destination is set, it completes at once. Each
 * update advances by the speed multiplied by the time since the last accepted step, and the action
 * completes once no step can be taken. Completion resets MOVE_MODE on the parameters.
 */
using UnityEngine;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.behavior;
using pure.utils.input;
using game.manager;
using pure.utils.mathTools;
using pure.assetdb;
using pure.utils.memory;
using pure.ticker;
using game.ai.entity;
using game.ai.runner;
using pure.utils.animation;
using game.physic;
using game.ai.auxliliary;
using pure.database.tree;

namespace game.ai.machine
{
	[CpxAction("hpushpathmove")]
	public sealed class HostAct_MovePushPath:CpxAction
	{
		class Context:RpxContext
		{
			IRunner _runner;
			double _prevtime;
			Vector3 _destiny;
			IModelEntity _model;
			internal readonly SpeedSource _source=new SpeedSource();
			
			internal void Start(CpxInput input)
			{
				_model=input.GetEntity<IModelEntity>();
				_source.origin=_model.speed;
				_source.entity=_model;
				_prevtime=input.now;
				status=CompStatus.RUNING;
				if(input.blackboard.TryGet<Vector3>(AIMachineParameter.BB_DESTINY,out _destiny))
				{
					new AnimatorSetJob().SetInt(_model,AnimatorType.Block,0);
					new AnimatorSetJob().SetBool(_model,AnimatorType.IsRunning,true);
					_model.LookAt(_destiny);
				}
				else
					on_complete(input);
			}
			
			internal void OnUpdate(CpxInput input)
			{
				if(status!=CompStatus.RUNING)
					return;
				
				if(!advance(input.now))
					on_complete(input);
			}
			
			void on_complete(CpxInput input)
			{
				input.GetParam().Reset(AIMachineParameter.MOVE_MODE);
				status=CompStatus.COMPLETE;
			}
			
			bool advance(double now)
			{
				var scene=_model.navScene;
				if(scene==null)
					return false;
				
				var src=_model.position;
				var dst=_destiny;
				var dir=dst-src;
				_source.origin=_model.speed;
				// Example: a speed of 4 and 0.05 s since the last step give 0.2 units; with 0.15
				// units left, the step is clamped to 0.15.
				var amount=_source.Calculate()*(float)(now-_prevtime);
				if(amount>dir.magnitude)
				    amount=dir.magnitude;
				// Steps under 0.01 wait while the destination is still beyond 0.5 units; _prevtime
				// is not advanced, so a short frame cannot stall here.
				if(amount<0.01f)
					return dir.magnitude>0.5f;
				_prevtime=now;
			
				Vector3 pushed;
				// The move also completes within 0.5 units of the destination, when the push
				// fails, or when the pushed point equals the current position, meaning the entity
				// is blocked.
				if(dir.magnitude>0.5f && scene.TryPush(src,dir.normalized,_model.radius,amount,out pushed) && pushed!=_model.position)
				{
					_model.MoveTo(pushed);
					return true;
				}
				return false;
			}
			
			void clear_runner()
			{
				if(_runner!=null)
				{
					_runner.Exit();
					_runner=null;
				}
			}
			
			protected override void Clean()
			{
				clear_runner();
				status=CompStatus.COMPLETE;
				_source.Reset();
				_model=null;
			}		
		}
		
		public int notifyCommand=0;
		
		protected override void OnStart(CpxInput input,CpxOutput output)
		{
			var ctx=GetContext<Context>(input);
			ctx.Start(input);
		}
		
		protected override BehaviorStatus OnUpdate(CpxInput input,CpxOutput output)
		{
			var ctx=GetContext<Context>(input);
			ctx.OnUpdate(input);
			return ctx.status.Get();
		}
	}
}
