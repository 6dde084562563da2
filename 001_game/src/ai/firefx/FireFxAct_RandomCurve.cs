/*
 * Moves the host along a smooth curve through random waypoints for duration. OnStart starts the
 * list at the host's position. Each further waypoint aims at a random point around the host's
 * starting position, clipped by a ray test in the nav scene. The list grows until the segment
 * lengths add up to duration × speed, or until a step adds no length. OnUpdate maps the time since
 * startTime to a fraction from 0 to 1, interpolates along the path and moves the host there.
 */
using game.ai.entity;
using game.physic;
using pure.assetdb;
using pure.behavior;
using pure.utils.timeScale;
using System.Collections.Generic;
using UnityEngine;
using pure.utils.mathTools;
using pure.database.tree;
using pure.utils.tween;
using pure.utils.tween.calc;

namespace game.ai.firefx
{
    /**
    * 随机曲线
    **/
    [Tree("fx:randomcurve", ScriptUsage.Client)]
    public sealed class FireFxAct_RandomCurve : FirefxAction
    {
        class Context : BTContext
        {
            /// <summary>
            /// Taken from input.now, so progress follows that clock with no time-scale type
            /// applied.
            /// </summary>
            internal double startTime;
            internal PathInterpolator interpolate = new PathInterpolator();
            /// <summary>
            /// Reused across runs and cleared at each start; the interpolator is given this same
            /// list.
            /// </summary>
            internal readonly List<Vector3> paths = new List<Vector3>();
        }

        public float duration;
        public float speed;
        public float radius;
        public EasePathType pathType = EasePathType.CATMULLROM;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<Context>(input);
            context.status = CompStatus.RUNING;
            context.startTime = input.now;

            IModelEntity entity = input.host;
            IPhysicScene phSc = entity.navScene;
            var paths = context.paths;

            context.paths.Clear();

            // The total path length budget: duration 2 and speed 3 give 6 units.
            var len = duration * speed;
            float p = 0;

            Vector3 o = entity.position;
            paths.Add(o);
            Vector3 distance;
            do
            {
                // random_vector measures from the host's position, which does not change here, so
                // every target lies around the starting point and not around o.
                distance = random_vector(phSc, entity, radius) - o;
                // Clamping trims the last step to fit the budget; with p at 5 of 6, a 3-unit step
                // shrinks to 1.
                distance = Vector3.ClampMagnitude(distance, len - p);
                p += distance.magnitude;
                o += distance;
                paths.Add(o);
            } while (p < len && distance != Vector3.zero);

            context.interpolate.waypoints = paths;
        }

        static Vector3 random_vector(IPhysicScene sc, IModelEntity en, float radius)
        {
            // The radius drawn lies between 1 and radius + 1, and the direction covers a full 360
            // degrees.
            var d = Mathf.Lerp(0, radius, en.nextRandom) + 1f;
            var a = en.nextRandom * 360f;
            var dst = en.position + VectorMath.Rotate(Vector3.forward, a) * d;
            if (sc != null)
            {
                // When there is a nav scene, the point Rayblock reports replaces the raw target;
                // ret is not used.
                sc.Rayblock(en.position, dst, en.radius, out Vector3 hit_pos, out int ret);
                dst = hit_pos;
            }
            return dst;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<Context>(input);
            if (context.status == CompStatus.RUNING)
            {
                float runedTime = (float)(input.now - context.startTime);
                var lerp = runedTime / duration;
                // Past the end the fraction clamps to 1, so the host lands on the final point in
                // the same update that completes the node.
                if (lerp > 1)
                {
                    lerp = 1;
                    context.status = CompStatus.COMPLETE;
                }

                var pos = context.interpolate.Interpolate(lerp);

                input.host.MoveTo(pos);
            }
            return context.status == CompStatus.RUNING ? BehaviorStatus.Running : BehaviorStatus.Success;
        }
    }
}
