/*
 * While the Blind buff is active, makes the entity wander at random around the spot where the buff
 * began. It picks a random point near that center, searches a path to it, runs the path, and picks
 * a new point once the runner is done or the search fails. OnStart and OnUpdate hand the input to
 * the RpxBuffContext's Start and Tick. This class supplies the OnBuffEnter, UpdateBuff and
 * OnBuffExit overrides, which set the center, drive search and runner, and stop the walk.
 */
using System.Collections;
using game.ai.auxliliary;
using game.ai.entity;
using game.ai.runner;
using game.mono.data;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;
using pure.utils.animation;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.machine
{
    /// <summary>
    /// blind bom
    /// </summary>
    [CpxAction("ai:buffblind")]
    public class AIAct_BuffBlind : CpxAction
    {
        /// <summary>
        /// Half the side of the square wander area; the default 5 gives x and z offsets from -5 to
        /// 5 around the center.
        /// </summary>
        public float wanderRadius = 5;

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            // Set copies the radius before Start, so it is in place before any buff hook runs.
            ctx.Set(this).Start(input);
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.Tick(input);

            return ctx.status.Get();
        }

        sealed class Context : RpxBuffContext
        {
            Vector3 _center;
            PathRunner_RVO _runner;
            IEnumerator _process;

            float _wanderRadius;
            readonly SpeedSource _speed = new SpeedSource();

            protected override BuffControlMode buffMode => BuffControlMode.Blind;

            internal Context Set(AIAct_BuffBlind cpx)
            {
                _wanderRadius = cpx.wanderRadius;
                return this;
            }

            protected override void OnBuffEnter()
            {
                // The center is fixed at entry; each later target is chosen around this point, not
                // around the entity's current position.
                _center = model.position;
            }

            protected override void UpdateBuff(double now)
            {
                // A new search starts only when neither a runner nor a search exists, so each
                // finished walk leads to a new target on the next update.
                if (_runner == null && _process == null)
                    _process = findpath_process();

                //move finding for debuff
                if (_process != null)
                {
                    // A failed search ends the coroutine without a runner; _process is cleared and
                    // the next update picks another random point.
                    if (!_process.MoveNext())
                        _process = null;
                }

                if (_runner != null)
                {
                    _runner.Tick(now);
                    if (_runner.Done)
                        remove_runner();
                }
            }

            IEnumerator findpath_process()
            {
                remove_runner();

                // Mathf.Lerp clamps its factor to 0..1, so each offset stays within ±radius. For
                // example, radius 5 and nextRandom 0.25 give -2.5. The y offset is always 0.
                var dottile = new Vector3(Mathf.Lerp(-_wanderRadius, _wanderRadius, model.nextRandom),
                    0,
                    Mathf.Lerp(-_wanderRadius, _wanderRadius, model.nextRandom));
                using (var path = new AsyncPath())
                {
                    var hd = path.finder.Find(model, _center + dottile);
                    while (!hd.isDone)
                        yield return null;

                    if (!hd.error)
                    {
                        _runner = PathRunner_RVO.Get();

                        // Uses the Idle speed and speed mode when the physics attachment has them;
                        // otherwise it falls back to speed mode 0 and the entity's own speed.
                        var physic = model.GetAttach<Aux_Physic>();
                        if (physic != null &&
                            physic.TryGetSpeed(ActionMode.Idle, out SpeedData speedData))
                        {
                            _speed.origin = speedData.speed;
                            new AnimatorSetJob()
                                .SetInt(model, AnimatorType.SpeedMode, speedData.speedMode);
                        }
                        else
                        {
                            //back to default speed mode
                            new AnimatorSetJob()
                                .SetInt(model, AnimatorType.SpeedMode, 0);
                            _speed.origin = model.speed;
                        }

                        new AnimatorSetJob()
                            .SetBool(model, AnimatorType.IsRunning, true);

                        _speed.entity = model;
                        _runner.Set(model, _speed, hd.path).Enter();

                        // The runner takes over from here; the coroutine then ends, and UpdateBuff
                        // clears _process again.
                        _process = null;
                    }
                }
            }

            void remove_runner()
            {
                if (_runner != null)
                {
                    _runner.Exit();
                    _runner = null;
                }
            }

            /// <summary>
            /// Leaving the buff stops the current walk.
            /// </summary>
            protected override void OnBuffExit()
            {
                remove_runner();
            }
        }
    }
}
