/*
 * Moves the host along a navmesh path to the BB_DESTINY point on the blackboard. OnStart reads the
 * destination, peeks the shared host task, finds a path and starts its first segment; each
 * OnUpdate then ticks the active runner through Context.Tick. Each segment runs in turn, either as
 * a jump tween or as a 3D waypoint walk. If the entity barely moves for more than a second, the
 * path is searched again, at most 10 times. An optional destination marker prefab is attached to
 * the entity while the move runs.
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
using pure.physic;
using pure.ticker;
using game.ai.entity;
using game.ai.runner;
using pure.utils.animation;
using game.ai.auxliliary;
using pure.database.tree;


namespace game.ai.machine
{
	[CpxAction("hpathmove")]
	public class HostAct_MovePath:CpxAction
	{
		/// <summary>
		/// Auxiliary attached to the entity that loads the destination marker and places it on the
		/// nav surface. It detaches itself once due has passed, and never by itself when due is not
		/// positive.
		/// </summary>
		class aux_effect_render:IAuxInternalTick
		{
			public string prefab;
			public double due;
			public Vector3 dst;
			/// <summary>
			/// Loading coroutine, stepped by Tick rather than by Unity's scheduler; it becomes null
			/// once it has run to the end.
			/// </summary>
			System.Collections.IEnumerator _proccess;
			GameObject _go;
			IModelEntity _entity;
			
			public void SetEntity(IEntity entity)
			{
				_entity=(entity as IModelEntity);
			}
			
			public void Enter()
			{
				_proccess=load();
			}
			
			/// <summary>
			/// Yields once per loader step. Once the prefab has loaded, a pooled instance is placed
			/// on the surface under dst and, if it has a normal fitter child, tilted to match the
			/// surface normal.
			/// </summary>
			System.Collections.IEnumerator load()
			{
				var loader=new PrefabLoader();
				var itr=loader.Load(prefab,AssetLife.SceneLife);
				while(itr.MoveNext())
					yield return null;
				var prefabGo=loader.prefab;
				if(prefabGo)
				{
					_go=GameObjectPool.Get(prefabGo,LifeMode.SceneLife);
					_go.transform.SetParent(SceneCenter.rootTransform);
					var scene=_entity.navScene;
					_go.transform.position=scene.GetSurface(dst);
					var dll=_go.GetComponentInChildren<pure.scene.asset.TerrainNormalFitter_Dll>();
					if(dll)
					{
						var normal=scene.GetNormal(dst);
						// LookRotation with the normal as its up vector aligns the fitter's up
						// axis with the slope.
						dll.transform.rotation=Quaternion.LookRotation(Vector3.forward,normal);
					}
					GameObjectUtils.SetActive(_go,true);
				}
			}
			
			/// <summary>
			/// If the load has not finished yet, _go is still null and there is nothing to return
			/// to the pool.
			/// </summary>
			public void Exit()
			{
				if(_go)
					GameObjectPool.Back(_go);
				_go=null;
			}
			
			public void Tick(double now)
			{
				if(_proccess!=null && !_proccess.MoveNext())
					_proccess=null;
				// Example: with due 14.5, the marker detaches on the first tick at or after time
				// 14.5.
				if(due>0 && now>=due)
				{
					_entity.Detach<aux_effect_render>(this);
				}
			}
			
			internal void Clear()
			{
				_entity.Detach<aux_effect_render>(this);
			}
		}
		
		/// <summary>
		/// Per-run movement state. Clean exits the runner, withdraws the paths from the host task
		/// and detaches the effect, so a cancelled action leaves none of them behind.
		/// </summary>
		class Context:RpxContext
		{
			IRunner _runner;
			int _currentIndex;
			NavCppPath[] _path;
			HostTask _task;
			internal Vector3 dst;
			internal aux_effect_render effect;
			internal IModelEntity entity;
			Vector3 _prev;
			double _oktime;
			int _retryCount;

			protected override void Clean()
			{
				clear_runner();
				clear_task();
				if(effect!=null)
					effect.Clear();
				_currentIndex=0;
				_retryCount=0;
				_runner=null;
				_path=null;
				effect=null;
				entity=null;
			}
			
			void clear_task()
			{
				if(_task!=null)
				{
					_task.paths=null;
					_task=null;
				}
			}
			
			void clear_runner()
			{
				if(_runner!=null)
				{
					_runner.Exit();
					_runner=null;
				}
			}
			
			internal void Tick(CpxInput input)
			{
				if(_runner==null)
					return;
				// Speed is re-read every tick, so a speed change during the move reaches the
				// active runner.
				_speed.origin=entity.speed;
				_runner.Tick(input.now);
				if(_runner.Done)
					MoveNext(input.now);
				else
				{
					var now=input.now;
					// The stall check uses the 2D projection of the movement since the last mark,
					// which resets only after more than 0.1 units (squared 0.01). Example: at 0.05
					// units per tick, the third tick reaches 0.15 units (squared 0.0225) and
					// resets the timer.
					var delta=(entity.position-_prev).ToVec2().sqrMagnitude;
					if(delta>0.01f)
					{
						_prev=entity.position;
						_oktime=now;
					}
					else if(now-_oktime>1)
					{
						// More than one second without that much progress triggers a new path
						// search.
						retry(now);
					}
				}
			}
			
			void MoveNext(double now)
			{
				clear_runner();
				// Segments are used in order; after the last one, the action completes and
				// MOVE_MODE is reset.
				if(_currentIndex<_path.Length)
				{
					var path=_path[_currentIndex++];
					// A jumpId of -1 marks a walking segment; any other value runs a jump tween.
					if(path.jumpId!=-1)
					{
						_runner=TweenJumpRunner.Get().Set(entity,path);
						_runner.Enter();
					}
					else
					{
						_speed.entity=entity;
						var runner=MoveRunner_Path3D.Get();
						runner.updateAnim=false;
						runner.Set(entity,_speed);
						runner.Preset(path.GetWaypoints(),now);
						runner.Enter();
						_runner=runner;
					}
					// Ticking right away lets a new segment move in the same frame that the
					// previous one ended.
					if(_runner!=null)
						_runner.Tick(now);
				}
				else
				{
					status=CompStatus.COMPLETE;
					entity.runtimeController.GetParam().Reset(AIMachineParameter.MOVE_MODE);
				}
			}
			
			void retry(double now)
			{
				_retryCount++;
				// The eleventh stall ends the action. A failed search leaves _oktime unchanged, so
				// each following stalled tick retries again and the count rises quickly.
				if(_retryCount>10)
				{
					status=CompStatus.COMPLETE;
					return;
				}
				if(FindPath(now))
				{
					_currentIndex=0;
					MoveNext(now);
				}
			}
			
			internal void Start(double now)
			{
				new AnimatorSetJob().SetInt(entity,AnimatorType.Block,0);
				new AnimatorSetJob().SetBool(entity,AnimatorType.IsRunning,true);
				_speed.origin=entity.speed;
				_speed.entity=entity;
				MoveNext(now);
			}
			
			/// <summary>
			/// Always returns true; the peeked task may be null, and later steps check for that.
			/// </summary>
			internal bool FetchTask()
			{
				clear_task();
				_task=HostTaskManager.Peek();
				return true;
			}
			
			internal bool FindPath(double now)
			{
				var src=entity.position;
				var ctx=new PathFindContext
				{
					source=src,
					destiny=dst,
					radius=entity.radius,
					loopAdd=entity.data.pathFindLoopAdd
				};
				NavCppPath[] os;
				var result=entity.navScene.FindPath(ctx,out os);
				// A result without the Success bit, or an empty path, leaves the previous path and
				// runner untouched.
				if((result&PathFoundResult.Success)==0 || os.Length==0)
					return false;
				if(_task!=null)
					_task.paths=os;
				_path=os;
				_oktime=now;
				_prev=entity.position;
				// The path is also stored in the static HostTask.runningPath, which is shared
				// across all instances.
				HostTask.runningPath=os;
				return true;
			}
			
			readonly SpeedSource _speed=new SpeedSource();
		}
		
		protected override void OnStart(CpxInput input,CpxOutput output)
		{
			var entity=input.GetEntity<IModelEntity>();
			var ctx=GetContext<Context>(input);
			
			if(!input.blackboard.TryGet<Vector3>(AIMachineParameter.BB_DESTINY,out var dst))
			{
				ctx.status=CompStatus.COMPLETE;
				return;
			}
			ctx.entity=entity;
			ctx.dst=dst;
			if(!ctx.FetchTask())
			{
				ctx.status=CompStatus.COMPLETE;
				return;
			}
			if(!ctx.FindPath(input.now))
			{
				ctx.status=CompStatus.COMPLETE;
				return;
			}
			ctx.Start(input.now);
			ctx.status=CompStatus.RUNING;
			// The marker is created only after a path was found, so a failed start shows no
			// marker.
			make_effect(ctx,entity,dst);
		}
		
		void make_effect(Context ctx,IModelEntity e,Vector3 dst)
		{
			if(!string.IsNullOrEmpty(destinyEffect))
			{
				var ext=new aux_effect_render
				{
					prefab=destinyEffect,
					dst=dst,
				};
				
				// A negative duration stores a due of -1, so the marker lasts until Clean.
				// Otherwise, for example, time 12.5 plus duration 2 gives a due of 14.5.
				if(duration<0)
					ext.due=-1;
				else
					ext.due=e.time.time+duration;
				ctx.effect=ext;
				e.Attach(ext);
			}
		}
		
		public int notifyCommand=0;
		public float jumpIdleTime;
		public string destinyEffect;
		public float duration;
		
		protected override BehaviorStatus OnUpdate(CpxInput input,CpxOutput output)
		{
			var ctx=GetContext<Context>(input);
			if(ctx.status==CompStatus.RUNING)
				ctx.Tick(input);
			return ctx.status.Get();
		}
	}
}
