/*
 * Moves an entity along a waypoint path over time as a scene-tree action node. OnStart looks up
 * the path object by instance id, picks the end point by direction, and disables the entity's
 * physics for the run. It then feeds the ordered waypoints to a PathInterpolator that the Vector3
 * tween samples. Each tick, MoveTo places the entity at the sample, converting into a dynamic nav
 * scene's local space when needed, and turns it by the direction mode from the frame-to-frame
 * step. clear restores the saved physics status, so Stop and Clean both return the entity to its
 * original physics state.
 */
using game.ai.entity;
using game.mono.mono;
using pure.behavior;
using pure.database.tree;
using pure.physic;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.mathTools;
using pure.utils.tween;
using pure.utils.tween.calc;
using UnityEngine;
using game.manager;

namespace game.ai.scenetree
{
    [pure.database.tree.Tree("scene:tweenPath")]
    public sealed class SceneTween_Path : SceneActBase
    {
        public float duration;
        public TweenWrapMode wrapMode;
        public EaseType easeType;
        /// <summary>
        /// Instance id of a PathWayPoint_Dll object, resolved through GameObjectUtils.
        /// </summary>
        public int path;
        public int loops;
        public DirectionMode direction;
        public EasePathType pathType;
        public bool forHost;
        /// <summary>
        /// When true, the waypoints are taken tail to head and the run ends at the tail position;
        /// otherwise it ends at the head position.
        /// </summary>
        public bool head2Tail;

        protected override void OnStart(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);

            PathWayPoint_Dll pathObj = GameObjectUtils.InstanceIdToObject<PathWayPoint_Dll>(path);
            // A missing path object or an empty path returns before the context is touched, so
            // nothing moves and physics stays as it was.
            if (!pathObj || pathObj.paths.Count == 0) return;

            var entity = forHost ? SceneCenter.followTarget as IModelEntity : input.host;

            var dst = ctx.dst = head2Tail ? pathObj.tailPos : pathObj.headPos;
            // The entity's physics status is saved before it is set to None; clear writes it back
            // on every way out of a started run.
            ctx.physicStatus = entity.physicStatus;
            entity.physicStatus = PhysicMode.None;
            ctx.entity = entity;
            ctx.direction = direction;
            ctx.status = CompStatus.RUNING;
            
            // The snap still goes through Stop, so the entity jumps to dst and gets its physics
            // status back in the same call.
            if (duration <= SceneInput.EPSILON || input.mode == ProcessMode.Quick)
            {
                ctx.Stop(dst);
                return;
            }

            Vector3[] paths = pathObj.GetWaypoint3D(head2Tail);

            ctx.interpolator.waypoints = paths;
            ctx.interpolator.pathType = pathType;
            // Seeding previous with the first waypoint makes the first MoveTo measure its step
            // from the path start.
            ctx.previous = paths[0];

            ctx.tween
                .SetInterpolator(ctx.interpolator)
                .SetStartValue(paths[0])
                .SetEndValue(paths[paths.Length - 1])
                .SetDuration(duration)
                .SetEaseType(easeType)
                .SetLoopCount(loops == -1 ? int.MaxValue : loops)
                .SetLoopType(wrapMode)
                .Play(input.now);
        }

        protected override BehaviorStatus OnUpdate(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);

            if (ctx.status == CompStatus.RUNING)
            {
                if (input.mode == ProcessMode.Quick)
                {
                    ctx.Stop(ctx.dst);
                }
                else
                {
                    ctx.MoveTo(ctx.tween.Update(input.now));
                    if (ctx.tween.state == TweenState.STOPPED)
                    {
                        ctx.Stop(ctx.dst);
                    }
                }
            }

            if (ctx.status != CompStatus.RUNING)
            {
                return BehaviorStatus.Failure;
            }

            return BehaviorStatus.Running;
        }

        protected override void OnPause(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.tween?.Pause();
        }

        protected override void OnResume(SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.tween?.Resume(input.now);
        }

        private class Context : BTContext
        {
            internal readonly PathInterpolator interpolator = new PathInterpolator();
            internal readonly TweenStruct<Vector3> tween = new TweenStruct<Vector3>();
            internal IModelEntity entity;
            internal Vector3 previous;
            internal DirectionMode direction;
            internal Vector3 dst;
            internal PhysicStatus physicStatus;

            internal void MoveTo(Vector3 pos)
            {
                // Steps shorter than 0.001 are ignored entirely, so neither position nor
                // orientation changes; this also keeps a zero-length step away from
                // CalcOrientation.
                if ((pos - previous).magnitude < 0.001) return;

                if (entity != null)
                {
                    var scene = entity.navScene;
                    if (scene != null && scene.dynamic)
                    {
                        // For a dynamic nav scene, the world-space sample is converted into the
                        // scene's local space before moving.
                        pos = scene.worldToLocal.MultiplyPoint(pos);
                    }

                    entity.MoveTo(pos);

                    var dst = pos - previous;
                    this.previous = pos;

                    // Only the horizontal part of the step sets the heading, so climbing or
                    // descending does not tilt the facing.
                    dst.y = 0;

                    switch (this.direction)
                    {
                        case DirectionMode.None:
                            break;
                        case DirectionMode.Forward:
                            entity.orientation = VectorMath.CalcOrientation(dst);
                            break;
                        case DirectionMode.Back:
                            entity.orientation = VectorMath.CalcOrientation(-dst);
                            break;
                        case DirectionMode.Left:
                            // A quarter turn of the step: a step of (1,0,0) becomes (0,0,1) for
                            // Left and (0,0,-1) for Right.
                            entity.orientation = VectorMath.CalcOrientation(new Vector3(-dst.z, 0, dst.x));
                            break;
                        case DirectionMode.Right:
                            entity.orientation = VectorMath.CalcOrientation(new Vector3(dst.z, 0, -dst.x));
                            break;
                        default:
                            // Any DirectionMode value not listed here throws.
                            throw new System.ArgumentOutOfRangeException();
                    }
                }
            }

            internal void Stop(Vector3 pos)
            {
                // If the tween's last sample already landed within 0.001 of pos, the threshold
                // check skips this final move.
                this.MoveTo(pos);
                this.clear();
                this.status = CompStatus.COMPLETE;
            }

            private void clear()
            {
                previous = Vector3.zero;
                this.tween.Reset();
                // The null check means that only the first of repeated clear calls, such as Stop
                // followed by Clean, writes the saved physics status back.
                if (entity != null)
                {
                    entity.physicStatus = this.physicStatus;
                    this.entity = null;
                }
            }

            protected override void Clean()
            {
                base.Clean();
                this.clear();
            }
        }
    }
}
