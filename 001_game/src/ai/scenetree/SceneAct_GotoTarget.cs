/*
 * Moves the host entity along a navigation path to a resolved target point as a scene-tree action.
 * OnStart resolves the destination through DestinyLocation. In quick mode it places the host there
 * directly; otherwise it finds a path and hands it, with a SpeedSource, to a pooled RVO path
 * runner kept in the per-input Context. OnUpdate ticks that runner until it reports done, or until
 * the host comes within threshold of either the fixed point or the live target object. It then
 * completes and exits the runner through Context.Clear, which Clean also calls.
 */
using game.ai.auxliliary;
using game.ai.entity;
using game.ai.runner;
using game.ai.scenetree;
using game.mono.data;
using game.physic;
using pure.behavior;
using pure.database.tree;
using pure.physic;
using pure.utils.animation;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:gotoTarget")]
    public sealed class SceneAct_GotoTarget : SceneActBase
    {
        #region struct Context

        /// <summary>
        /// Per-input state shared by OnStart and OnUpdate: destiny is the fixed point found at
        /// start, while dst is the target object whose live position is also tested for arrival.
        /// </summary>
        class Context : BTContext
        {
            public Vector3 destiny;
            public PathRunner_RVO runner;
            public object dst;
            /// <summary>
            /// The SpeedSource instance is reused for the context's lifetime; OnStart rewrites its
            /// entity and origin each time a path is started.
            /// </summary>
            public readonly SpeedSource speed = new SpeedSource();

            /// <summary>
            /// Exits the runner and drops the reference, so a second call finds null and does
            /// nothing.
            /// </summary>
            public void Clear()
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
            }
        }

        #endregion

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var host = input.host;
            var ctx = GetContext<Context>(input);
            var loc = new DestinyLocation(targetObj, distance, forceXAxis);
            Vector3 dst;
            // If no position can be found the action completes at once, so the node reports
            // success without moving.
            if (!loc.FindPosition(input, out dst, out ctx.dst))
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            if (input.mode == ProcessMode.Quick)
            {
                host.MoveTo(dst);
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            ctx.destiny = dst;
            var findCtx = new PathFindContext
            {
                source = host.position,
                destiny = dst,
                radius = host.radius,
                loopAdd = host.data.pathFindLoopAdd,
            };
            NavCppPath[] paths;
            // FindPath returns flags; any result with the Success bit set is accepted, even if
            // other bits are also set.
            if ((host.navScene.FindPath(findCtx, out paths) & PathFoundResult.Success) != 0)
            {
                ctx.runner = PathRunner_RVO.Get();
                ctx.speed.entity = host;
                //设置速度
                if (useModelSpeed)
                {
                    SpeedData speedData;
                    var model = host;
                    // Speed is read from the physic table only when the host data is Aux_Npc and a
                    // speed exists for its current mode; in every other case the host's own speed
                    // is used.
                    if (model.data is Aux_Npc && model.physic.TryGetSpeed(model.mode, out speedData))
                    {
                        ctx.speed.origin = speedData.speed;

                        //动画机设置速度模式
                        new AnimatorSetJob().SetInt(model, AnimatorType.SpeedMode, speedData.speedMode);
                    }
                    else
                    {
                        ctx.speed.origin = host.speed;
                    }
                }
                else
                {
                    ctx.speed.origin = speed;
                }

                //进入路径信道
                ctx.runner.Set(input.host, ctx.speed, paths);
                // Set must come before Enter so the runner has its host, speed source and paths
                // when it starts.
                ctx.runner.Enter();
                ctx.status = CompStatus.RUNING;
            }
            else
            {
                // When no path is found the action still completes, reporting success without
                // moving.
                ctx.status = CompStatus.COMPLETE;
            }
        }

        #region Runner相关

        /// <summary>
        /// Arrival is a strict less-than test on squared length after VectorMath.ToVec2. For
        /// example, threshold 0.5 gives 0.25, so an offset with a squared length of 0.2 arrives and
        /// one of 0.3 does not. A threshold of 0 never arrives.
        /// </summary>
        bool arrive_destiny(IMovable host, Vector3 dst)
        {
            var vector = VectorMath.ToVec2(host.position - dst);
            return vector.sqrMagnitude < threshold.Sqr();
        }

        /// <summary>
        /// Any dst that is neither a GameObject nor an IMovable counts as not arrived. A destroyed
        /// GameObject compares equal to null under Unity's overload, so it falls through to the
        /// IMovable test.
        /// </summary>
        bool arrive_destiny(IMovable host, object dst)
        {
            Vector3 position;
            var go = dst as GameObject;
            if (go == null)
            {
                var movable = dst as IMovable;
                if (movable == null) return false;
                position = movable.position;
            }
            else
            {
                position = go.transform.position;
            }

            var vector = VectorMath.ToVec2(host.position - position);
            return vector.sqrMagnitude < threshold.Sqr();
        }

        void update_runner(IMovable host, Context ctx, double now)
        {
            var runner = ctx.runner;
            if (runner == null)
                return;

            // Tick runs first so that Done and the host position reflect this frame before the
            // stop tests.
            runner.Tick(now);
            var isStop = false;
            if (runner.Done)
            {
                isStop = true;
            }
            else if (arrive_destiny(host, ctx.destiny))
            {
                isStop = true;
            }
            else if (arrive_destiny(host, ctx.dst))
            {
                isStop = true;
            }

            if (isStop)
            {
                on_complete(ctx);
            }
        }

        /// <summary>
        /// Sets the status before clearing, so the next OnUpdate returns Success even though the
        /// runner is gone.
        /// </summary>
        static void on_complete(Context ctx)
        {
            ctx.status = CompStatus.COMPLETE;
            ctx.Clear();
        }

        #endregion

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                // The mode can switch to quick mid-run; the host then snaps to the fixed
                // destination instead of finishing the path.
                if (input.mode == ProcessMode.Quick)
                {
                    input.host.MoveTo(ctx.destiny);
                    ctx.status = CompStatus.COMPLETE;
                }
                else
                {
                    update_runner(input.host, ctx, input.now);
                }
            }

            return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        #region 参数

        public TargetObject targetObj;
        /// <summary>
        /// Passed to DestinyLocation together with targetObj and forceXAxis to pick the destination
        /// point.
        /// </summary>
        public float distance;
        public bool useModelSpeed;
        public float speed;
        /// <summary>
        /// Arrival radius in position units; it is squared on each check.
        /// </summary>
        public float threshold;
        public bool forceXAxis;

        #endregion
    }
}
