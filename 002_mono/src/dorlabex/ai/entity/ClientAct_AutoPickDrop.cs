/*
 * Walks the entity to the drop picked earlier and picks it up. Start takes the target out of the
 * entity's Aux_DropCollection, clearing the slot. It completes without acting when there is no
 * target or no Aux_Drop, picks at once if already in reach, and otherwise finds a path. Tick
 * advances the current runner and process_next opens the next segment, jumping or walking. After
 * the last segment, on_arrive stops the running animation and calls Pick. A failed path search, or
 * a target about to be disposed, ends with COMPLETE and no pick.
 */
using game.ai.auxliliary;
using game.ai.client;
using game.ai.entity;
using game.ai.runner;
using game.mono.data;
using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.physic;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.ticker;
using game.physic;
using pure.utils.animation;
using pure.utils.mathTools;

namespace dorlabex.ai.entity
{
    public class ClientAct_AutoPickDrop : CpxAction
    {
        private sealed class Context : RpxContext
        {
            readonly SpeedSource _source = new SpeedSource();
			
            
            IRunner _runner;
            int _currentIndex = 0;
            NavCppPath[] _path;

            IModelEntity _target;
            IModelEntity _self;

            /// <summary>
            /// The Aux_Drop is cached from the target in Start so that on_arrive can call Pick on
            /// it.
            /// </summary>
            Aux_Drop _drop;


            internal void Start(IModelEntity self,double now)
            {
                _self = self;

                var collection = self.GetAttach<Aux_DropCollection>();
                _target = collection.target;
                // The slot is cleared straight away, so the target is used up even if this run
                // ends early.
                collection.target = null;
                if (_target == null)
                {
                    // A missing target counts as COMPLETE, not FAILURE.
                    status = CompStatus.COMPLETE;
                    return;
                }
                
                
                _drop = _target.GetAttach<Aux_Drop>();

                if (_drop == null)
                {
                    status = CompStatus.COMPLETE;
                    return;
                }

                if (is_arrive())
                {
                    on_arrive();
                    return;
                }
                
                default(AnimatorSetJob).SetInt(self, AnimatorType.Block, 0);
                default(AnimatorSetJob).SetBool(self, AnimatorType.IsRunning, true);
                _source.origin = self.speed;
                _source.entity = self;
                
                // The status is set before find_path, because process_next may reach on_arrive
                // within the same call.
                status = CompStatus.RUNING;
                find_path(now);
            }


            void find_path( double now )
            {
                var destiny = get_position();
                PathFindContext cxt = new PathFindContext {
                    source = this._self.position,
                    destiny = destiny,
                    radius = this._self.radius,
                    loopAdd = _self.data.pathFindLoopAdd,
                };

				
                // Unlike arrival, a failed or empty path completes without calling Pick.
                if ((PathFoundResult
                     .Success & this._self.navScene.FindPath(cxt, out NavCppPath[] paths)) == 0
                    || paths.Length == 0)
                {
                    status = CompStatus.COMPLETE;
                    return;
                }


                this._path = paths;

                this.process_next(now);
            }

            /// <summary>
            /// A side position attached to the target is preferred over the target's own position
            /// as the walking destination.
            /// </summary>
            private UnityEngine.Vector3 get_position()
            {
                var pos = _target.GetAttach<IAuxSidePosition>();
                if (pos != null)
                {
                    return pos.position;
                }
                return _target.position;
            }

            /// <summary>
            /// With a side position, the entity has arrived when it is under 0.1 away on the ToVec2
            /// projection, so 0.05 counts and 0.2 does not. Otherwise the target's nearbyData range
            /// decides, and a target without nearbyData never counts as reached.
            /// </summary>
            private bool is_arrive()
            {
                var pos = _target.GetAttach<IAuxSidePosition>();

                if (pos != null)
                {
                    return (pos.position - _self.position).ToVec2().magnitude < 0.1f;
                }
                
                var data = _target.nearbyData;
                return data != null && data.range.InRange( _self.position, _target.position );
            }

            internal void Tick(double now)
            {
                if (status != CompStatus.RUNING) return;

                // A target about to be disposed stops the walk as COMPLETE, without a pick.
                if (_target.willDispose)
                {
                    status = CompStatus.COMPLETE;
                    return;
                }
                
                if (_runner != null)
                {
                    _source.origin = _self.speed;
                    _runner.Tick( now );
                    if (_runner.Done)
                    {
                        // The end of a runner starts the next segment; the pick follows the last one.
                        process_next(now);
                    }
                }
            }
            
            /// <summary>
            /// Exits the finished runner and opens the next segment: a jump runner when jumpId is
            /// not -1, otherwise a path runner on the segment's waypoints. The new runner is ticked
            /// once at once. When the index passes the last segment, the entity arrives.
            /// </summary>
            private void process_next(double now)
            {
                clear_runner();

                if (_currentIndex < _path.Length)
                {
                    NavCppPath pair = _path[_currentIndex++];
                    if (pair.jumpId != -1)
                    {
                        var runner = TweenJumpRunner.Get();
                        runner.Set(this._self, pair);
                        _runner = runner;
                        _runner.Enter();
                    }
                    else
                    {
                        _source.entity = _self;
                        var runner = MoveRunner_Path3D.Get();
                        // The runner leaves the animation alone, and IsRunning is handled in Start
                        // and on_arrive.
                        runner.updateAnim = false;
                        runner.Set(this._self, this._source);
                        runner.Preset(pair.GetWaypoints(), now);
                        runner.Enter();
                        _runner = runner;
                    }
					
                    if (_runner != null)
                    {
                        this._runner.Tick(now);
                        return;
                    }
                }
                else
                {
                    on_arrive();
                }
            }

            private void on_arrive()
            {
                // The status and animation are settled before Pick is called on the cached drop.
                status = CompStatus.COMPLETE;
                default(AnimatorSetJob).SetBool(_self, AnimatorType.IsRunning, false);
                _drop.Pick(_self);
            }

            private void clear_runner()
            {
                if (_runner != null)
                {
                    _runner.Exit();
                    _runner = null;
                }
            }

            protected override void Clean()
            {
                clear_runner();
                // Resetting the index and path lets the pooled context start the next run at the
                // first segment.
                _currentIndex = 0;
                _path = null;
                _source.Reset();

                _target = null;
                _self = null;
                _drop = null;
            }
        }

        
        
        
        
        protected override void OnStart(CpxInput input, CpxOutput output)

        {
            var cxt = GetContext<Context>(input);
            cxt.Start(input.GetEntity<IModelEntity>(), input.now);
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var cxt = GetContext<Context>(input);
            cxt.Tick(input.now);
            return cxt.status.Get();
        }
    }
}
