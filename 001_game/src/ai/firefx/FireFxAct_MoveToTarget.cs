/*
 * Walks the host to a point placed relative to a target, first finding a path and then following
 * it at a fixed speed. OnStart picks the controller's preset target, or else the host's current
 * target, and computes the destination from the target's orientation, a random angle offset and a
 * random distance. It then stores a coroutine that OnUpdate advances one step per call. The node
 * completes if there is no target, if the host is already within threshold, or if the path search
 * fails. It also completes when the runner is done or the host comes within threshold of the
 * destination.
 */
using System.Collections;
using game.ai.auxliliary;
using game.ai.entity;
using game.ai.runner;
using game.physic;
using pure.assetdb;
using pure.behavior;
using pure.ticker;
using pure.utils.timeScale;
using UnityEngine;
using pure.database.tree;
using pure.utils.mathTools;

namespace game.ai.firefx
{
    [Tree("fx:moveToTarget", ScriptUsage.Client)]
    public sealed class FireFxAct_MoveToTarget : FirefxAction
    {
        /// <summary>
        /// Per-input state: the speed source handed to the runner, the pending coroutine and the
        /// runner currently in use.
        /// </summary>
        class Context : BTContext
        {
            /// <summary>
            /// Shared by whichever runner is picked; its speed is set from the node's speed field
            /// before the coroutine is created.
            /// </summary>
            internal readonly FixSpeedSource source = new FixSpeedSource();
            internal IEnumerator process;
            internal IRunner runner;

            /// <summary>
            /// Drops the coroutine and exits the active runner; runner is set to null afterward, so
            /// a second call does not exit it again.
            /// </summary>
            internal void Clear()
            {
                process = null;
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

        public float speed;
        public Vector2 orient;
        public Vector2 distance;
        public float threshold;
        public bool rvo;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var ctx = GetContext<Context>(input);
            ctx.status = CompStatus.RUNING;
            IModelEntity me = input.host;
            // A preset target on the controller takes priority over the host's current target.
            var target = input.ctrl.presetTarget ?? me.targets.Get(TargetType.Current);
            if (target == null)
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            // The offset is measured from the target's own facing, not the host's.
            var orient = target.orientation + Mathf.Lerp(this.orient.x, this.orient.y, me.nextRandom);
            var vctOrient = VectorMath.Rotate(Vector3.forward, orient);
            float dist = Mathf.Lerp(distance.x, distance.y, me.nextRandom);
            // Normalizing before scaling makes dist the exact offset length; distance (1, 3) with
            // a draw of 0.5 puts the point 2 units from the target.
            vctOrient = vctOrient.normalized * dist;
            var dst = target.position + vctOrient;

            // Already close enough, so no path is requested.
            if ((dst - me.position).magnitude <= threshold)
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            ctx.source.speed = speed;
            // This only creates the iterator; none of process runs until the first MoveNext in
            // OnUpdate.
            ctx.process = process(me, dst, ctx);
        }

        IEnumerator process(IModelEntity me, Vector3 dst, Context ctx)
        {
            // The finally block disposes proc once the coroutine runs to its end or leaves through
            // yield break.
            AsyncPath proc = default(AsyncPath);
            try
            {
                // The search spans several frames; each yield return null gives control back until
                // the next OnUpdate.
                var task = proc.finder.Find(me, dst);
                //先寻路
                while (!task.isDone)
                {
                    yield return null;
                }
                // On error the coroutine ends, MoveNext returns false and OnUpdate marks the node
                // COMPLETE.
                if (task.error)
                {
                    yield break;
                }
                var path = task.path;

                // rvo picks between two runner kinds that are used the same way: Set, Enter, Tick
                // and Done.
                if (rvo)
                {
                    var runner = PathRunner_RVO.Get();
                    runner.Set(me, ctx.source, path);
                    // Stored in the context so Clear can exit the runner if the node is cleaned
                    // mid-move.
                    ctx.runner = runner;
                    runner.Enter();

                    while (true)
                    {
                        // Runners tick on the host's own clock, me.time.time, not on input.now.
                        runner.Tick(me.time.time);
                        if (runner.Done)
                            break;
                        // The threshold check can end the move before the last point of the path
                        // is reached.
                        if (Vector3.Distance(me.position, dst) <= threshold)
                            break;
                        yield return null;
                    }
                }
                else
                {
                    var runner = PathRunner_Normal.Get();
                    runner.Set(me, ctx.source, path);
                    ctx.runner = runner;
                    runner.Enter();

                    while (true)

                    {
                        runner.Tick(me.time.time);
                        if (runner.Done)
                            break;
                        if (Vector3.Distance(me.position, dst) <= threshold)
                            break;
                        yield return null;
                    }
                }

                ctx.Clear();
                ctx.status = CompStatus.COMPLETE;
            }
            finally
            {
                proc.Dispose();
            }
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            var context = GetContext<Context>(input);
            // A null process means OnStart already finished the node, so its status is left as
            // set.
            if (context.process != null && !context.process.MoveNext())
            {
                context.status = CompStatus.COMPLETE;
            }

            // Any status but COMPLETE counts as Running.
            return context.status != CompStatus.COMPLETE ? BehaviorStatus.Running : BehaviorStatus.Success;
        }
    }
}
