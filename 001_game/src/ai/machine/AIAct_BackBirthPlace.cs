/*
 * Behavior-tree action that walks an NPC back to its birth point when its Idle config carries
 * BackMode.BackBirth. OnStart starts with COMPLETE and switches to RUNING only for an Aux_Npc that
 * should return and is at least 0.5 away. In that case it stores a path-search coroutine. tick
 * then steps the coroutine and ticks the path runner it creates. When the runner is Done, tick
 * exits it and completes. A failed search also ends in COMPLETE, so the NPC just stays where it
 * is.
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
    [CpxAction("ai:backBirthplace")]
    public class AIAct_BackBirthPlace : CpxAction
    {
        sealed class Context : RpxContext
        {
            public PathRunner_RVO runner;
            /// <summary>
            /// Birth point copied in OnStart; find_path searches toward it.
            /// </summary>
            public Vector3 destiny;
            public SpeedData speedData;
            public IEnumerator process;


            protected override void Clean()
            {
                if (runner != null)
                {
                    this.runner.Exit();
                    this.runner = null;
                }
                process = null;
                // Resets the speed source so a later run starts from fresh entity and origin
                // values.
                speed.Reset();
            }

            internal readonly SpeedSource speed = new SpeedSource();

        }

        static IEnumerator find_path(Context ctx, IModelEntity model)
        {
            using var path = new AsyncPath();
            var hd = path.finder.Find(model, ctx.destiny);
            while (!hd.isDone)
                yield return null;

            if (hd.error)
            {
                // A search error finishes the action instead of failing it; because the status is
                // no longer RUNING, tick then does nothing more.
                ctx.status = CompStatus.COMPLETE;
                hd.Log();
            }
            else
            {
                new AnimatorSetJob()
                    .SetBool(model, AnimatorType.IsRunning, true);
                new AnimatorSetJob()
                    .SetInt(model, AnimatorType.SpeedMode, ctx.speedData.speedMode);
                ctx.speed.entity = model;

                ctx.runner = PathRunner_RVO.Get();
                ctx.runner.Set(model, ctx.speed, hd.path);
                ctx.runner.Enter();
            }
        }

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            // Default result, so each early exit below finishes the action on the first update.
            ctx.status = CompStatus.COMPLETE;

            var model = input.GetEntity<IModelEntity>();
            // Runs whether or not the entity then heads home.
            model.targets.Back();

            if (model.data is Aux_Npc npc && should_return(model))
            {
                ctx.destiny = npc.birthPoint;

                var diss = (ctx.destiny - model.position).sqrMagnitude;

                // Compares squared 3D distances: 0.5f.Sqr() is 0.25, so a point 0.4 away (0.16) is
                // treated as already home.
                if (diss >= 0.5f.Sqr())
                {
                    model.physic.TryGetSpeed(ActionMode.Back, out ctx.speedData); //find path
                    ctx.speed.entity = model;
                    ctx.speed.origin = ctx.speedData.speed;

                    // Only RUNING lets tick do any work; any other status makes it return at once.
                    ctx.status = CompStatus.RUNING; //for update
                    ctx.process = find_path(ctx, model);
                }
            }
        }

        /// <summary>
        /// Check whether entity should backto birth place
        /// </summary>
        static bool should_return(IModelEntity model)
        {
            // An entity with no Normal-phase Idle config never returns home.
            if (!model.actionCollection.TryGet(ActionType.Idle, ActionPhase.Normal, out var v))
                return false;

            return (v.backMode & BackMode.BackBirth) != 0;
        }


        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);

            tick(ctx, input);

            return ctx.status.Get();
        }


        /// <summary>
        /// Steps the search first and then the runner. A runner created on the coroutine's final
        /// MoveNext is therefore ticked in that same update.
        /// </summary>
        static void tick(Context ctx, CpxInput input)
        {
            if (ctx.status != CompStatus.RUNING)
                return;

            if (ctx.process != null)
            {
                if (!ctx.process.MoveNext())
                    ctx.process = null;
            }

            if (ctx.runner != null)
            {
                ctx.runner.Tick(input.now);
                if (ctx.runner.Done)
                {
                    // The runner is exited here on success, so Clean's exit only matters when the
                    // action is cleaned up mid-walk.
                    ctx.runner.Exit();
                    ctx.runner = null;
                    ctx.status = CompStatus.COMPLETE;
                }
            }
        }
    }
}
