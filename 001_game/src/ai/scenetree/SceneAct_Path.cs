/*
 * Moves an entity along a waypoint path as a behavior-tree action, with optional repeated or
 * ping-pong legs. OnStart resolves the path object and the mover, which is the follow target or
 * the host, and prepare_go builds a movement runner for one leg. OnUpdate ticks that runner; when
 * a leg ends, on_way_complete either schedules another leg after interval (status WAIT) or
 * completes. All per-run state lives in Context, and Clear exits a runner before the next one is
 * taken. OnPause freezes movement, and OnResume arms WaitResume so that try_resume restarts it
 * once resumeInterval has passed. In Quick mode the mover is placed at the path's tail at once.
 */
using System;
using game.ai.auxliliary;
using game.ai.entity;
using game.ai.runner;
using game.manager;
using game.mono.mono;
using pure.behavior;
using pure.database.tree;
using pure.physic;
using pure.utils.animation;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.tween;
using UnityEngine;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:actPath")]
    public sealed class SceneAct_Path : SceneActBase
    {
        /// <summary>
        /// Instance id of the PathWayPoint_Dll object, resolved through
        /// GameObjectUtils.InstanceIdToObject.
        /// </summary>
        public int path;
        public float speed;
        /// <summary>
        /// When true the mover is SceneCenter.followTarget instead of input.host, and the mover's
        /// own speed is used.
        /// </summary>
        public bool forHost;
        public bool useModelSpeed;
        public TweenWrapMode wrapMode;
        /// <summary>
        /// Delay, in input.now units, before each further leg starts.
        /// </summary>
        public float interval;
        /// <summary>
        /// Number of legs to run when wrapMode is not None; -1 repeats forever.
        /// </summary>
        public int loops;
        /// <summary>
        /// Selects MoveRunner_RVO instead of MoveRunner_Path3D in prepare_go.
        /// </summary>
        public bool useRvo;
        /// <summary>
        /// Minimum time after the last OnPause before movement restarts.
        /// </summary>
        public float resumeInterval;
        
        private class Context : BTContext
        {
            internal PathWayPoint_Dll path;
            internal MoveRunner_Path runner;
            /// <summary>
            /// A WAIT status starts the next leg once input.now passes this value.
            /// </summary>
            internal double moveTime = -1;
            internal IModelEntity player;
            /// <summary>
            /// Legs finished so far, compared against loops in on_way_complete.
            /// </summary>
            internal int currentLoops;
            /// <summary>
            /// Passed to GetWaypoint3D as the leg direction; PingPong flips it after each leg.
            /// </summary>
            internal bool head2Tail;
            internal Vector3 dst;
            internal PauseMode pauseMode;
            /// <summary>
            /// input.now of the most recent OnPause; try_resume measures resumeInterval from it.
            /// </summary>
            internal double pauseTime;

            /// <summary>
            /// Exits and drops the runner; it runs after each leg, so prepare_go always starts from
            /// an empty slot.
            /// </summary>
            internal void Clear()
            {
                if (runner != null)
                {
                    runner.Exit();
                    runner = null;
                }
            }

            protected override void Clean()
            {
                base.Clean();
                Clear();
                player = null;
                path = null;
                currentLoops = 0;
                moveTime = -1;
                head2Tail = false;
                dst = Vector3.zero;
                pauseMode = PauseMode.None;
                pauseTime = 0;
            }
        }

        /// <summary>
        /// None ticks the runner, Pause leaves it frozen, and WaitResume waits out resumeInterval
        /// before ticking again.
        /// </summary>
        private enum PauseMode
        {
            None,
            Pause,
            WaitResume
        }


        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            // The resolved path is cached across runs; the `!` test follows Unity object
            // truthiness, so a destroyed object counts as missing and is looked up again.
            if (!ctx.path)
            {
                ctx.path = GameObjectUtils.InstanceIdToObject<PathWayPoint_Dll>(path);
            }

            if (!ctx.path)
            {
                GlobalLogger.Error($"InstanceId {path} is not a gameObject");
                ctx.status = CompStatus.FAILURE;
                return;
            }

            // A leg needs at least a start and an end waypoint.
            if (ctx.path.paths.Count < 2)
            {
                GlobalLogger.Error($"Path {path} has only one waypoint");
                ctx.status = CompStatus.FAILURE;
                return;
            }

            ctx.dst = ctx.path.tailPos;
            ctx.pauseTime = 0;
            ctx.pauseMode = PauseMode.None;
            ctx.head2Tail = true;
            ctx.currentLoops = 0;
            // A missing mover ends the action with success, not failure.
            ctx.player = forHost ? SceneCenter.followTarget as IModelEntity : input.host;
            if (ctx.player == null)
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            if (input.mode == ProcessMode.Quick)
            {
                ctx.player.MoveTo(ctx.dst);
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            ctx.moveTime = input.now + interval;

            prepare_go(true, ctx);
        }

        /// <summary>
        /// Builds one leg: takes a runner, places the mover on the leg's first waypoint, picks a
        /// speed source and presets the points on the mover's clock.
        /// </summary>
        private void prepare_go(bool head, Context ctx)
        {
            if (useRvo)
            {
                ctx.runner = MoveRunner_RVO.Get();
            }
            else
            {
                ctx.runner = MoveRunner_Path3D.Get();
            }

            ctx.runner.updateAnim = false;
            ctx.runner.blockAtEnd = false;
            var points = ctx.path.GetWaypoint3D(head);
            // Placing the mover first makes every leg, including repeats, begin exactly at its
            // starting end.
            ctx.player.MoveTo(points[0]);
            if (forHost || useModelSpeed)
            {
                var src = new SpeedSource
                {
                    entity = ctx.player,
                    origin = ctx.player.speed
                };
                ctx.runner.Set(ctx.player, src);
            }
            else
            {
                ctx.runner.Set(ctx.player, new FixSpeedSource(speed));
            }

            // Leg timing starts from the mover's own clock (ctx.player.time.time), not from
            // input.now.
            ctx.runner.Preset(points, ctx.player.time.time, 0);
            ctx.runner.Enter();
            ctx.status = CompStatus.RUNING;
        }

        private static void quick_stop(Context ctx)
        {
            ctx.player.MoveTo(ctx.dst);
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (input.mode == ProcessMode.Quick)
            {
                quick_stop(ctx);
            }

            // The next leg starts in this same call, and because prepare_go sets RUNING, the
            // switch below ticks it at once.
            if (ctx.status == CompStatus.WAIT && input.now > ctx.moveTime)
            {
                prepare_go(ctx.head2Tail, ctx);
            }

            if (ctx.status == CompStatus.RUNING)
            {
                switch (ctx.pauseMode)
                {
                    case PauseMode.Pause:
                        break;
                    case PauseMode.None:
                        ctx.runner.Tick(input.now);
                        if (ctx.runner.Done)
                        {
                            on_way_complete(ctx, input.now);
                        }

                        break;
                    case PauseMode.WaitResume:
                        try_resume(ctx, input);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // WAIT maps to Running as well, so the tree keeps updating this node between legs.
            return ctx.status == CompStatus.RUNING || ctx.status == CompStatus.WAIT ? BehaviorStatus.Running :
                ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Failure;
        }

        /// <summary>
        /// Example: PingPong with loops 3 runs head to tail, tail to head, then head to tail; after
        /// the third leg currentLoops is 3, which is not below 3, so the action completes. Other
        /// non-None modes restart each leg head to tail, and None stops after one leg.
        /// </summary>
        private void on_way_complete(Context ctx, double now)
        {
            ctx.Clear();
            if (wrapMode != TweenWrapMode.None)
            {
                ctx.currentLoops++;
                if (ctx.currentLoops < loops || loops == -1)
                {
                    if (wrapMode == TweenWrapMode.PingPong)
                    {
                        ctx.head2Tail = !ctx.head2Tail;
                    }
                    else
                    {
                        ctx.head2Tail = true;
                    }

                    ctx.moveTime = now + interval;
                    ctx.status = CompStatus.WAIT;
                }
                else
                {
                    on_all_complete(ctx);
                }
            }
            else
            {
                on_all_complete(ctx);
            }
        }

        private static void on_all_complete(IBTContext ctx)
        {
            ctx.status = CompStatus.COMPLETE;
        }

        /// <summary>
        /// The animator flag and runner are paused only on the first OnPause; repeated pauses only
        /// move pauseTime forward.
        /// </summary>
        protected override void OnPause(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.pauseMode != PauseMode.Pause)
            {
                ctx.pauseMode = PauseMode.Pause;
                new AnimatorSetJob().SetBool(input.host, AnimatorType.IsRunning, false);
                ctx.runner?.Pause();
            }

            ctx.pauseTime = input.now;
        }

        /// <summary>
        /// Example: paused at now 10.0 with resumeInterval 0.5, the runner resumes at the first
        /// update where now is 10.5 or later.
        /// </summary>
        private void try_resume(Context ctx, SceneInput input)
        {
            if (ctx.pauseMode == PauseMode.WaitResume && !(input.now - ctx.pauseTime < resumeInterval))
            {
                ctx.pauseMode = PauseMode.None;
                ctx.runner?.Resume();
                new AnimatorSetJob().SetBool(input.host, AnimatorType.IsRunning, true);
            }
        }

        /// <summary>
        /// Movement stays frozen here; OnUpdate calls try_resume, which resumes the runner and sets
        /// the running animation once the interval has passed.
        /// </summary>
        protected override void OnResume(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            new AnimatorSetJob().SetBool(input.host, AnimatorType.IsRunning, false);
            ctx.pauseMode = PauseMode.WaitResume;
        }
    }
}
