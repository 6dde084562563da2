/*
 * Fires an fx tree from the host a set number of times, with a delay before each shot. OnStart
 * loads the FireFxRoot named by fx and enters WAIT. When the delay passes, play_fx builds an
 * FxFireRunner and enters RUNING; OnUpdate ticks it until Done, and move_next then disposes it and
 * either waits for the next shot or completes. Each shot aims at output.fxTarget when an earlier
 * action set one, and otherwise at a random point around the host. Request reports the GameObjects
 * the fx tree needs.
 */
using game.ai.entity;
using game.ai.firefx;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.physic;
using pure.utils.debug;
using UnityEngine;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:playFx")]
    public sealed class SceneAct_PlayFx : SceneActBase, IObjectCollection<GameObject>
    {
        public string fx;
        public float interval;
        /// <summary>
        /// Bounds for the random target distance, blended with host.nextRandom as the factor.
        /// </summary>
        public Vector2 distanceRange;
        /// <summary>
        /// Bounds for the random yaw in degrees, as Quaternion.Euler expects.
        /// </summary>
        public Vector2 orientRange;
        /// <summary>
        /// When true the random yaw is added to the orientation captured at start instead of being
        /// absolute.
        /// </summary>
        public bool isOrientOffset;
        /// <summary>
        /// Number of shots; -1 repeats forever, and 0 or 1 still fires once because the count is
        /// checked after a shot.
        /// </summary>
        public int loops;

        private class Context : BTContext
        {
            internal FxFireRunner runner;
            internal FireFxRoot asset;
            internal int currentLoop;
            internal double fireTime;
            /// <summary>
            /// Host orientation at OnStart; it stays the base for offsets even though play_fx
            /// rewrites host.orientation each shot.
            /// </summary>
            internal float orient;

            internal void Clear()
            {
                if (runner != null)
                {
                    runner.Dispose();
                    runner = null;
                }
            }

            protected override void Clean()
            {
                base.Clean();
                Clear();
                asset = null;
                currentLoop = 0;
                fireTime = 0;
                orient = 0;
            }
        }

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            // Quick mode skips the fx entirely.
            if (input.mode == ProcessMode.Quick)
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            // A missing fx tree is logged, and the action still succeeds.
            if (TreeFileUtils.TryGet(fx, out ctx.asset))
            {
                ctx.currentLoop = 0;
                ctx.fireTime = input.now + interval;
                ctx.orient = input.host.orientation;
                ctx.status = CompStatus.WAIT;
            }
            else
            {
                GlobalLogger.Error($"fx {fx} is not a FxTree ");
                ctx.status = CompStatus.COMPLETE;
            }
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING && input.mode == ProcessMode.Quick)
            {
                ctx.Clear();
                ctx.status = CompStatus.COMPLETE;
            }
            else
            {
                switch (ctx.status)
                {
                    case CompStatus.WAIT:
                        if (input.now > ctx.fireTime)
                        {
                            play_fx(input, output, ctx);
                        }

                        break;
                    case CompStatus.RUNING:
                        ctx.runner.Tick(input.now);
                        if (ctx.runner.Done)
                        {
                            move_next(ctx, input.now);
                        }

                        break;
                }
            }

            // Every status other than COMPLETE reports Running, so this action never fails.
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        private void play_fx(SceneInput input, SceneOutput output, Context ctx)
        {
            var host = input.host;
            // Two separate nextRandom draws, so distance and yaw vary independently.
            var distance = Mathf.Lerp(distanceRange.x, distanceRange.y, host.nextRandom);
            var orient = Mathf.Lerp(orientRange.x, orientRange.y, host.nextRandom);
            if (isOrientOffset)
            {
                orient += ctx.orient;
            }

            // The host is turned toward the random yaw even when a preset target supplies the
            // position.
            input.host.orientation = orient;
            var runner = new FxFireRunner(input.host, ctx.asset);
            if (output.fxTarget != null)
            {
                runner.targetPos = output.fxTarget.position;
                runner.presetTarget = output.fxTarget;
            }
            else
            {
                var matrix = Quaternion.Euler(new Vector3(0, orient, 0));
                var forward = matrix * Vector3.forward;
                // Target is relative to the host, e.g. orient 90 and distance 2 gives host + (2, 0, 0).
                runner.targetPos = host.position + forward * distance;
            }

            ctx.runner = runner;
            ctx.status = CompStatus.RUNING;
        }

        private void move_next(Context ctx, double now)
        {
            ctx.Clear();
            // Example: with loops 3, currentLoop becomes 1 and then 2 (both WAIT), then 3, which
            // completes after three shots.
            if (++ctx.currentLoop < loops || loops == -1)
            {
                ctx.fireTime = now + interval;
                ctx.status = CompStatus.WAIT;
            }
            else
            {
                ctx.status = CompStatus.COMPLETE;
            }
        }

        /// <summary>
        /// Walks every node of the fx tree (the true argument) and forwards the request to each
        /// node that collects GameObjects; a missing tree appends an error carrying this class
        /// name.
        /// </summary>
        public void Request(ObjectCollectionContext<GameObject> ctx)
        {
            if (TreeFileUtils.TryGet<FireFxRoot>(fx, out var root))
            {
                root.Foreach((r) =>
                {
                    if (r is IObjectCollection<GameObject> collection)
                    {
                        collection.Request(ctx);
                    }
                }, true);
            }
            else
            {
                ctx.AppendError(GetType().Name + " 的树丢失");
            }
        }
    }
}
