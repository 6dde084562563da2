/*
 * Scene-tree action that moves the host along a designer curve from its position to a resolved
 * destination over `duration`. OnStart resolves the target and may move the end point by a random
 * distance within `range` when the nav scene finds a passable spot. For dynamic scenes it converts
 * both ends into scene-local space; it then faces the host along the path and switches its physics
 * to geometry mode. Each OnUpdate turns elapsed time into a fraction for Context.Update, which
 * snaps to the end and restores the saved physics status once past 1.
 */
using game.ai.entity;
using game.mono.data;
using game.physic;
using pure.behavior;
using pure.database.tree;
using pure.physic;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.mathTools;
using pure.utils.tween;
using UnityEngine;

namespace game.ai.scenetree
{
    [Tree ("scene:curveMove")]
    public sealed class SceneAct_CurveMove : SceneActBase
    {
        public TargetObject target;
        public float      duration;
        public int        curve;
        public Vector2    range;
        public int        count;
        public TweenWrapMode wrap;

        class Context : BTContext
        {
            internal Vector3         begin, end;
            internal IModelEntity      entity;
            internal double          start;
            internal CurveData_Dll   curve;
            internal PhysicStatus rvo;

            /// <summary>
            /// Returns true once the move has finished; a perc above 1 places the entity on the end
            /// point and restores its physics status.
            /// </summary>
            internal bool Update (float perc)
            {
                if (perc > 1)
                {
                    entity.MoveTo(end);
                    clear();
                    return true;
                }
                var vs = end - begin;
                // In the curve's own frame X is a sideways offset lerped between axisX min and
                // max, and Z is progress scaled by path length; e.g. a 10-unit path with axisZ
                // evaluating 0.5 puts the point 5 units along before rotation.
                var p = new Vector3
                {
                    x = Mathf.Lerp(curve.axisX.min, curve.axisX.max, curve.axisX.curve.Evaluate(perc)),
                    z = vs.magnitude * curve.axisZ.curve.Evaluate(perc)
				};
                // Rotates that offset onto the begin→end direction, then shifts it onto the start
                // point.
                p = VectorMath.RotateTo(p, vs);
                p.x += begin.x;
                p.z += begin.z;
                // Height is blended between the two endpoints by axisY on its own, replacing the
                // rotated y.
                p.y = Mathf.Lerp(begin.y, end.y, curve.axisY.curve.Evaluate(perc));
                entity.MoveTo(p);
                return false;
            }

            void clear ()
            {
                if (entity != null)
                {
                    entity.physicStatus = rvo;
                }
                entity = null;
            }

            protected override void Clean ()
            {
                base.Clean ();
                clear ();
            }
        }

        protected override void OnStart (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context> (input);
            ctx.curve = GameObjectUtils.InstanceIdToObject<CurveData_Dll>(curve);
            if (!ctx.curve)
            {
                GlobalLogger.Error ("no curve found at: " + curve);
                ctx.status = CompStatus.COMPLETE;
                return;
            }
            Vector3 trans;
            object anchor;
            if (!new DestinyLocation (target).FindPosition(input, out trans, out anchor))
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }
            var host  = input.host;
            var scene = host.navScene;
            ctx.begin  = host.position;
            ctx.end   = trans;
            if (scene != null)
            {
                // Direction runs from the destination back to the host; with a random distance
                // within range it is handed to the scene's passability probe, and a found point
                // replaces the end.
                var r = (host.position - trans).normalized;
                var dis = Mathf.Lerp (range.x, range.y, host.nextRandom);
                Vector3 p;
                if (scene.TryScreenPassable(trans, r, dis, out p))
                {
                    ctx.end = p;
                }

                if (scene.dynamic)
                {
                    ctx.end   = scene.worldToLocal.MultiplyPoint (ctx.end);
                    ctx.begin = scene.worldToLocal.MultiplyPoint (ctx.begin);
                }
            }

            // Orientation comes from the 2D form of the path; on dynamic scenes it is mapped back
            // to world orientation because the ends are now local.
            var ab = (ctx.end - ctx.begin).ToVec2();
            var dr = ab.normalized;
            var orient = VectorMath.CalcOrientV2 (dr);
            if (scene != null && scene.dynamic)
            {
                orient = scene.LocalToWorldOrient (orient);
            }
            host.orientation = orient;

            ctx.entity = host;
            // The previous physics status is saved so the context's clear can restore it when the
            // move ends or the context is cleaned.
            ctx.rvo = host.physicStatus;
            host.physicStatus = PhysicMode.UseGeometry;

            ctx.start = input.now;
            ctx.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context> (input);
            if (ctx.status == CompStatus.RUNING)
            {
                // A tiny duration is raised to 0.001 so the elapsed/duration fraction stays
                // finite; this changes the field itself.
                if (duration < 0.001f)
                {
                    duration = 0.001f;
                }
                var perc = (float)(input.now - ctx.start) / duration;
                if (ctx.Update (perc))
                {
                    ctx.status = CompStatus.COMPLETE;
                }
            }
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }
    }
}
