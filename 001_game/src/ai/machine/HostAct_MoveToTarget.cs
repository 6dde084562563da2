/*
 * Walks the host along a navmesh path toward its current target, stopping once it is within range.
 * Start records the current target and completes at once if the host has already arrived;
 * otherwise it sets the running animator flags and searches a path to the target's side position,
 * or to the target's own position when it has none. Segments then run in turn, as jump tweens or
 * waypoint walks. Each tick completes the action if the current target has changed, the path has
 * run out, or the arrival test passes. The path is computed only once, so a moving target is
 * chased to where it stood at the start.
 */
using UnityEngine;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.behavior;
using pure.utils.input;
using game.manager;
using game.physic;
using pure.utils.mathTools;
using pure.physic;
using pure.ticker;
using game.ai.entity;
using game.ai.auxliliary;
using game.ai.runner;
using pure.utils.animation;
using pure.database.tree;

namespace game.ai.machine
{
	[CpxAction("hmovetotarget")]
	public class HostAct_MoveToTarget:CpxAction
	{
		class Context:RpxContext
		{
			IRunner _runner;
			HostTask _task;
			int _currentIndex;
			NavCppPath[] _path;
			IModelEntity _target;
			IModelEntity _model;
			internal readonly SpeedSource _source=new SpeedSource();

			internal void Start(IModelEntity model,double now)
			{
				_model=model;
				_target=model.targets.Get(TargetType.Current);
				if(is_arrive())
				{
					model.LookAt(_target);
					status=CompStatus.COMPLETE;
					return;
				}
				new AnimatorSetJob().SetInt(model,AnimatorType.Block,0);
				new AnimatorSetJob().SetBool(model,AnimatorType.IsRunning,true);
				_source.origin=model.speed;
				_source.entity=model;
				status=CompStatus.RUNING;
				find_path(now);
			}
			
			void find_path(double now)
			{
				var target=get_position();
				var ctx=new PathFindContext
				{
					source=_model.position,
					destiny=target,
					radius=_model.radius,
					loopAdd=_model.data.pathFindLoopAdd
				};
				NavCppPath[] os;
				var result=_model.navScene.FindPath(ctx,out os);
				if((result&PathFoundResult.Success)==0 || os.Length==0)
				{
					status=CompStatus.COMPLETE;
					return;
				}
				set_path(os);
				process_next(now);
			}
			
			void set_path(NavCppPath[] os)
			{
				clear_task();
				// The found path is published on the peeked host task and withdrawn again in
				// clear_task.
				_task=HostTaskManager.Peek();
				if(_task!=null)
					_task.paths=os;
				_path=os;
			}
			
			Vector3 get_position()
			{
				// A side-position auxiliary on the target replaces the target's own position as
				// the goal point.
				return _target.GetAttach<IAuxSidePosition>()?.position??_target.position;
			}
			
			bool is_arrive()
			{
				// With a side position, arrival means being within 0.1 units of it. Otherwise the
				// target's nearby range decides, and a target without nearby data never passes
				// this test, so only the end of the path finishes the move.
				var side_pos=_target.GetAttach<IAuxSidePosition>();
				if(side_pos!=null)
					return (side_pos.position-_model.position).magnitude<0.1f;
				return _target.nearbyData?.range.InRange(_model.position,_target.position)??false;
			}
			
			internal void Tick(double now)
			{
				if(status!=CompStatus.RUNING)
					return;
				// This is a reference comparison: switching or clearing the current target ends
				// the move without an arrival.
				if(_model.targets.Get(TargetType.Current)!=_target)
				{
					status=CompStatus.COMPLETE;
					return;
				}
				if(_runner!=null)
				{
					_source.origin=_model.speed;
					_runner.Tick(now);
					if(_runner.Done)
						process_next(now);
				}
				if(is_arrive())
					on_arrive();
			}
			
			void process_next(double now)
			{
				clear_runner();
				// When every segment has been used, the move counts as arrived even if is_arrive
				// still returns false.
				if(_currentIndex<_path.Length)
				{
					var path=_path[_currentIndex++];
					if(path.jumpId!=-1)
					{
						_runner=TweenJumpRunner.Get();
						(_runner as TweenJumpRunner).Set(_model,path);
						_runner.Enter();
					}
					else
					{
						_source.entity=_model;
						var runner=MoveRunner_Path3D.Get();
						runner.updateAnim=false;
						runner.Set(_model,_source);
						runner.Preset(path.GetWaypoints(),now);
						runner.Enter();
						_runner=runner;
					}
					if(_runner!=null)
						_runner.Tick(now);
				}
				else
					on_arrive();
			}
			
			void on_arrive()
			{
				status=CompStatus.COMPLETE;
			}
			
			void clear_runner()
			{
				if(_runner!=null)
				{
					_runner.Exit();
					_runner=null;
				}
			}
			
			void clear_task()
			{
				if(_task!=null)
					_task.paths=null;
				_task=null;
			}
			
			protected override void Clean()
			{
				clear_runner();
				clear_task();
				_currentIndex=0;
				_path=null;
				_source.Reset();
				_target=null;
				_model=null;
			}		
		}
		
		public int notifyCommand=-1;

		public float threshold;
		protected override void OnStart(CpxInput input,CpxOutput output)
		{
			var model=input.GetEntity<IModelEntity>();
			var ctx=GetContext<Context>(input);
			ctx.Start(model,input.now);
		}
		
		protected override BehaviorStatus OnUpdate(CpxInput input,CpxOutput output)
		{
			var ctx=GetContext<Context>(input);
			if(ctx.status==CompStatus.RUNING)	
				ctx.Tick(input.now);
			return ctx.status.Get();
		}
	}
}
