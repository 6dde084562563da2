/*
 * Moves a runner object, either an IModelEntity or a GameObject, in a straight line toward a
 * destination object plus an offset. OnStart resolves the runner, optionally snaps it to a source
 * point, records the first destination point and picks the speed. OnUpdate then either steps it
 * with update_ctx or finishes it at once with quick_ctx. With keepFollow set, the destination is
 * recomputed from the live target each tick; otherwise the recorded endPosition is used. Pause and
 * resume reset updateTime so the paused interval is never turned into one large step.
 */
using System;
using game.ai.entity;
using game.physic;
using pure.behavior;
using pure.database.tree;
using pure.utils.debug;
using pure.utils.mathTools;
using UnityEngine;

namespace game.ai.scenetree
{
    [TreeAttribute("scene:linearChase")]
    public sealed class SceneAct_LinearChase : SceneActBase
    {
        #region struct Context

        class Context : BTContext
        {
            /// <summary>
            /// runner and destiny are typed object; the helper functions below act only on
            /// IModelEntity or GameObject values.
            /// </summary>
            public object runner;
            public object destiny;
            public float speed;
            public float thresholdSqr;
            public Vector3 offset;
            /// <summary>
            /// A value of -1 means there was no previous tick; the next update then measures zero
            /// elapsed time.
            /// </summary>
            public double updateTime;
            public Vector3 endPosition;

            public void Clear()
            {
                runner = null;
                destiny = null;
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
            var ctx = GetContext<Context>(input);
            if (!runner.TryGet(input.host, out ctx.runner))
            {
                GlobalLogger.Error("no host found");
                ctx.status = CompStatus.FAILURE;
                return;
            }

            Vector3 position;
            object d;
            // The source is optional: if it cannot be resolved, the runner simply starts from
            // where it is.
            if (try_get(src, input.host, srcOffset, out d, out position))
                move_to(ctx.runner, position);

            Vector3 person;
            // The destination must resolve. Its object is kept in ctx.destiny so keepFollow can
            // re-read its position later.
            if (!try_get(dst, input.host, dstOffset, out ctx.destiny, out person))
            {
                GlobalLogger.Error("no destiny found");
                ctx.status = CompStatus.FAILURE;
                return;
            }

            // The offset is rotated by the target's orientation at start time, and that result is
            // frozen here for the non-follow case.
            ctx.endPosition = person;
            ctx.updateTime = -1;
            ctx.offset = dstOffset;
            ctx.thresholdSqr = threshold.Sqr();
            // useSelfSpeed applies only to an IModelEntity runner; a GameObject runner always uses
            // the speed field.
            if (useSelfSpeed && ctx.runner is IModelEntity)
                ctx.speed = ((IModelEntity) ctx.runner).speed;
            else
                ctx.speed = speed;

            ctx.status = CompStatus.RUNING;
        }

        /// <summary>
        /// Drops the object references and marks completion.
        /// </summary>
        private static void Quick(Context ctx)
        {
            ctx.Clear();
            ctx.status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            if (ctx.status == CompStatus.RUNING)
            {
                if (input.mode == ProcessMode.Quick)
                    quick_ctx(ctx);
                else
                    update_ctx(ctx, input);
            }

            if (ctx.status == CompStatus.RUNING && input.mode == ProcessMode.Quick)
            {
                Quick(ctx);
            }

            return ctx.status != CompStatus.RUNING ? BehaviorStatus.Success : BehaviorStatus.Running;
        }

        /// <summary>
        /// Teleports the runner to the destination in one step; it fails if a followed target no
        /// longer yields a position.
        /// </summary>
        private void quick_ctx(Context ctx)
        {
            Vector3 dst;
            if (!keepFollow)
            {
                dst = ctx.endPosition;
            }
            else
            {
                if (!tryget_position(ctx.destiny, ctx.offset, out dst))
                {
                    ctx.status = CompStatus.FAILURE;
                    return;
                }
            }

            move_to(ctx.runner, dst);
            ctx.status = CompStatus.COMPLETE;
        }

        private void update_ctx(Context ctx, SceneInput input)
        {
            Vector3 dst;
            if (!keepFollow)
            {
                dst = ctx.endPosition;
            }
            else
            {
                if (!tryget_position(ctx.destiny, ctx.offset, out dst))
                {
                    ctx.status = CompStatus.FAILURE;
                    return;
                }
            }

            Vector3 person;
            if (!tryget_position(ctx.runner, out person))
            {
                ctx.status = CompStatus.FAILURE;
                return;
            }

            double lastTime = ctx.updateTime;
            double now = input.now;
            // On the first tick after start or resume, lastTime equals now, so duration is 0 and
            // no movement happens.
            if (lastTime < 0) lastTime = now;

            //移动
            float duration = (float) (now - lastTime);
            ctx.updateTime = now;

            Vector3 vector = dst - person;
            // The step is clamped to the remaining distance, so it never overshoots. For example,
            // speed 4 and duration 0.5 give 2; with 1.5 left, the step is 1.5.
            var length = Mathf.Min(ctx.speed * duration, vector.magnitude);
            vector = vector.normalized * length;
            person += vector;
            // A runner of an unsupported type cannot be moved, and that is treated as failure.
            if (!move_to(ctx.runner, person))
            {
                ctx.status = CompStatus.FAILURE;
                return;
            }

            //调整朝向
            vector = dst - person;
            float sqr = vector.sqrMagnitude;
            // The runner is only turned while more than 0.5 units remain (squared 0.25), so a
            // near-zero vector never sets the orientation.
            if (sqr > 0.25f)
                set_orient(ctx.runner, vector.normalized);

            //是否到达
            if (sqr <= ctx.thresholdSqr)
            {
                ctx.status = CompStatus.COMPLETE;
            }
        }

        protected override void OnPause(SceneInput input, SceneOutput output)
        {
            GetContext<Context>(input).updateTime = -1;
        }

        protected override void OnResume(SceneInput input, SceneOutput output)
        {
            GetContext<Context>(input).updateTime = -1;
        }

        #region function

        /// <summary>
        /// Returns false for any other type; update_ctx turns that into FAILURE.
        /// </summary>
        static bool move_to(object obj, Vector3 to)
        {
            if (obj is IModelEntity)
            {
                ((IModelEntity) obj).MoveTo(to);
                return true;
            }

            if (obj is GameObject)
            {
                ((GameObject) obj).transform.position = to;
                return true;
            }

            return false;
        }

        /// <summary>
        /// For an entity, Orient2D and Orient3D both set the orientation angle. For a GameObject,
        /// 2D sets yaw only and 3D uses a full LookAt. An unknown mode throws.
        /// </summary>
        void set_orient(object obj, Vector3 dir)
        {
            if (obj is IModelEntity)
            {
                switch (orient)
                {
                    case OrientMode.None:
                        break;
                    case OrientMode.Orient2D:
                    case OrientMode.Orient3D:
                        ((IModelEntity) obj).orientation = VectorMath.CalcOrientation(dir);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            if (obj is GameObject)
            {
                var go = (GameObject) obj;
                switch (orient)
                {
                    case OrientMode.None:
                        break;
                    case OrientMode.Orient2D:
                        go.transform.rotation = Quaternion.Euler(0, VectorMath.CalcOrientation(dir), 0);
                        break;
                    case OrientMode.Orient3D:
                        go.transform.LookAt(go.transform.position + dir.normalized);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        static bool tryget_position(object obj, out Vector3 pos)
        {
            if (obj is IModelEntity)
            {
                pos = ((IModelEntity) obj).position;
                return true;
            }

            if (obj is GameObject)
            {
                pos = ((GameObject) obj).transform.position;
                return true;
            }

            pos = Vector3.zero;
            return false;
        }

        /// <summary>
        /// The offset is treated as local: it is rotated by the entity's orientation or the
        /// transform's rotation, then added to the world position.
        /// </summary>
        static bool tryget_position(object obj, Vector3 offset, out Vector3 pos)
        {
            if (obj is IModelEntity)
            {
                var entity = (IModelEntity) obj;
                pos = VectorMath.Rotate(offset, entity.orientation) + entity.position;
                return true;
            }

            if (obj is GameObject)
            {
                var go = (GameObject) obj;
                pos = go.transform.rotation*offset;
                pos = pos + go.transform.position;
                return true;
            }

            pos = Vector3.zero;
            return false;
        }

        /// <summary>
        /// Both target resolution and position lookup must succeed; runner may still be set when
        /// this returns false.
        /// </summary>
        static bool try_get(TargetObject target, IModelEntity en, Vector3 offset, out object runner, out Vector3 pos)
        {
            if (target.TryGet(en, out runner) && tryget_position(runner, offset, out pos))
                return true;
            pos = Vector3.zero;
            return false;
        }

        #endregion

        #region 参数

        /// <summary>
        /// runner is the object that moves; src is an optional point it is placed at on start.
        /// </summary>
        public TargetObject runner, src;
        public Vector3 srcOffset;
        public TargetObject dst;
        public Vector3 dstOffset;
        public float speed;
        public bool useSelfSpeed;
        public float threshold;
        public OrientMode orient;
        /// <summary>
        /// When set, the destination tracks the target each tick instead of using the point
        /// recorded at start.
        /// </summary>
        public bool keepFollow;

        #endregion
    }
}
