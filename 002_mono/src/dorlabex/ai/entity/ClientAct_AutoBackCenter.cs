/*
 * Walks the entity back to its pinned auto-fight centre once it has strayed at least the
 * configured range away from it. OnStart runs Start on the pooled Context. Start checks the
 * distance, starts the running animation and asks the nav scene for a path split into segments.
 * Each OnUpdate calls Tick, which advances the current runner and, when that runner is done, has
 * process_next open the next segment. Jump segments get a tween jump runner and walking segments
 * get a 3D path runner fed by the shared SpeedSource. Start, Tick and on_arrive set the status
 * that OnUpdate reports.
 */
using game.ai.auxliliary;
using game.ai.entity;
using game.ai.machine.vo;
using game.ai.runner;
using game.lua;
using game.physic;
using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.physic;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.ticker;
using pure.utils.animation;
using pure.utils.mathTools;
using UnityEngine;

namespace dorlabex.ai.entity
{
    public class ClientAct_AutoBackCenter : CpxAction
    {
        private sealed class Context : RpxContext
        {
            IRunner _runner;
            /// <summary>
            /// This is the index of the next segment process_next will open, not the one currently
            /// running; it is increased as each segment is taken.
            /// </summary>
            int _currentIndex = 0;
            NavCppPath[] _path;
            /// <summary>
            /// The SpeedSource is readonly and reused across runs. Its origin is refreshed from the
            /// entity's speed before runner ticks, so speed changes reach the path runner.
            /// </summary>
            readonly SpeedSource _source = new SpeedSource();
            IModelEntity _model;
            
            Vector3 _center;
            internal void Start(IModelEntity self, double now )
            {
                // Without a pinned centre there is nothing to return to, so the action fails
                // without moving.
                if (!BrigeAutoFight.GetAutoCener(self, out _center))
                {
                    status = CompStatus.FAILURE;
                    return;
                }

                var r = BrigeAutoFight.GetRange();

                // Distance is measured on the ToVec2 projection. An entity already inside the
                // range ends with FAILURE, not COMPLETE; for example, with range 10 and distance 6
                // nothing moves.
                if ((self.position - _center).ToVec2().magnitude < r)
                {
                    status = CompStatus.FAILURE;
                    return;
                }


                // _model is set only after both checks pass, so Clean's null check skips the
                // animator reset for a run that never started walking.
                _model = self;

                default(AnimatorSetJob).SetInt(self, AnimatorType.Block, 0);
                default(AnimatorSetJob).SetBool(self, AnimatorType.IsRunning, true);
                
                
                _source.origin = self.speed;
                _source.entity = self;
                // The status must be RUNING before find_path, because find_path can call
                // on_arrive, which overwrites it with COMPLETE in the same call.
                status = CompStatus.RUNING;
                find_path(now);
            }
			
            void find_path( double now )
            {
                PathFindContext cxt = new PathFindContext {
                    source = this._model.position,
                    destiny = _center,
                    radius = this._model.radius,
                    loopAdd = _model.data.pathFindLoopAdd,
                };

				
                // An unfound or empty path ends with Success rather than Failure, so the behaviour
                // does not retry the return on every tick; it stops the running set in Start as an
                // arrival does.
                if ((PathFoundResult
                     .Success & this._model.navScene.FindPath(cxt, out NavCppPath[] paths)) == 0
                    || paths.Length == 0)
                {
                    on_arrive();
                    return;
                }


                // _currentIndex is 0 here, either from its initialiser or from Clean, so walking
                // starts at the first segment.
                this._path = paths;

                this.process_next(now);
            }

            internal void Tick( double now )
            {
                // Once COMPLETE or FAILURE is set, Tick does nothing and the status stays fixed.
                if (status != CompStatus.RUNING) return;


                if (_runner != null)
                {
                    _source.origin = _model.speed;
                    _runner.Tick( now );
                    if (_runner.Done)
                    {
                        // The end of a runner starts the next segment; arrival follows the last one.
                        process_next(now);
                    }
                }
            }


            /// <summary>
            /// Exits the finished runner and opens the next segment, ticking the new runner once at
            /// once so no tick is lost between segments. With three segments, calls at index 0, 1
            /// and 2 open runners, and the fourth call finds index 3 equal to Length and arrives.
            /// </summary>
            private void process_next(double now)
            {
                clear_runner();

                if (_currentIndex < _path.Length)
                {
                    NavCppPath pair = _path[_currentIndex++];
                    // A jumpId other than -1 marks a jump segment.
                    if (pair.jumpId != -1)
                    {
                        var runner = TweenJumpRunner.Get();
                        runner.Set(this._model, pair);
                        _runner = runner;
                        _runner.Enter();
                    }
                    else
                    {
                        _source.entity = _model;
                        var runner = MoveRunner_Path3D.Get();
                        // The runner does not update the animation, so the IsRunning flag set in
                        // Start stays under this context's control.
                        runner.updateAnim = false;
                        runner.Set(this._model, this._source);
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
                // This is reached both on real arrival and on a failed path search.
                status = CompStatus.COMPLETE;
                default(AnimatorSetJob).SetBool(_model, AnimatorType.IsRunning, false);
            }

            private void clear_runner()
            {
                if (_runner != null)
                {
                    _runner.Exit();
                    _runner = null;
                }
            }

            /// <summary>
            /// Resets everything so the pooled context can be reused for the next run; a walk
            /// stopped on the way stops its running animation.
            /// </summary>
            protected override void Clean()
            {
                // The runner exits before the animator flag is cleared. A run that ends mid-walk
                // also turns IsRunning off here.
                clear_runner();
                if (_model != null)
                {
                    default(AnimatorSetJob).SetBool(_model, AnimatorType.IsRunning, false);
                }
                                
                _currentIndex = 0;
                _path = null;
                _source.Reset();
                _model = null;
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
            // The stored status is turned into the behaviour result on each update.
            return cxt.status.Get();
        }


    }
}
