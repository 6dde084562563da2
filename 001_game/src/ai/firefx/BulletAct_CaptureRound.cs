/*
 * Runs a timed capture over an area around the bullet. Until the duration runs out, each update
 * searches for targets and keeps a dictionary of entities to CaptureRunner in the per-bullet
 * Context. Entities that newly appear get a runner that is entered and stored. Entities that are
 * no longer found have their runner exited and removed. The runners still present are then ticked.
 * OnStart seeds the timer that OnUpdate reads. Context.Clean exits any runners left over.
 */
#pragma warning disable 0108

using System.Collections.Generic;
using game.ai.entity;
using game.lua;
using game.mono.range;
using game.physic;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.utils.memory;
using pure.utils.timeScale;
using UnityEngine;

namespace game.ai.firefx
{
    [TreeAttribute("fbx:captureRound", ScriptUsage.NIL)]
    public sealed class BulletAct_CaptureRound : BulletAction
    {
        public SightData sightData;
        public Relation mode;
        public float duration;
        public TimeScaleType timeScaleType;

        public float radius;

        protected override void OnStart(BulletInput input, BulletOutput output)
        {
            var context = GetContext<Context>(input);
            // Seeding prevTime with the current time makes the first TimeUp call measure from the
            // moment the action started.
            context.prevTime = input.now;
            context.passTime = 0;
            context.status = CompStatus.RUNING;
        }

        protected override BehaviorStatus OnUpdate(BulletInput input, BulletOutput output)
        {
            var context = GetContext<Context>(input);

            if (context.status == CompStatus.RUNING)
            {
                // The timer check runs before the search, so no search happens on the update where
                // the duration runs out.
                if (input.TimeUp(timeScaleType, duration, ref context.prevTime, ref context.passTime))
                {
                    context.status = CompStatus.COMPLETE;
                }
            }

            if (context.status == CompStatus.RUNING)
            {
                search(input, output);
            }

            return context.status == CompStatus.COMPLETE ? BehaviorStatus.Success : BehaviorStatus.Running;
        }


        void search(BulletInput input, BulletOutput output)
        {
            var ctx = GetContext<Context>(input);
            var bullet = input.bullet;

            var list  = ctx.entities;
            var now = input.now;

            // Both lists come from a pool and are handed back when the method ends, through the
            // using declarations.
            using var listTmp = new RecycleListVO<IModelEntity>();
            using var _list = new RecycleListVO<IModelEntity>();
            // 查找目标
            var curEntities = _list.list;

            input.SearchTarget(SightAgent.Agent(bullet), sightData, mode,
                false, curEntities);

            //新建捕获
            for (int i = 0; i < curEntities.Count; i++)
            {
                var e = curEntities[i];
                // An entity that already has a runner is skipped, so only one runner exists per
                // entity while it stays in range.
                if ( !list.ContainsKey(e))
                {
                    // The runner is set up and entered before it is stored, so it has already
                    // entered before its first Tick below.
                    var runner = new CaptureRunner(this)
                        .SetInput(input, output)
                        .SetTarget(input.host, e);

                    runner.Enter();

                    list.Add(e, runner);
                }
            }

            //撤销无效目标捕获
            var dict = list;
            // Removals are gathered into a separate list first because a Dictionary cannot be
            // changed while its Keys are being enumerated.
            var remove = listTmp.list;
            foreach ( var e in dict.Keys)
            {
                if (!curEntities.Contains(e))
                {
                    remove.Add(e);
                }
            }
            foreach ( var e in remove)
            {
                if ( dict.TryGetValue( e , out var r))
                {
                    r.Exit();
                    dict.Remove( e);
                }
            }
            remove.Clear();

            //tick capture
            foreach ( var r in dict)
            {
                // Runners created earlier in this same update are ticked here too.
                r.Value.Tick(now);
            }
            
        }

        class Context : BTContext
        {
            internal double prevTime;
            internal double passTime;
            protected override void Clean()
            {
                base.Clean();

                prevTime = 0;
                passTime = 0;

                // Any runners left in the dictionary are exited here, so their captures end along
                // with the context.
                foreach (var r in entities.Values)
                {
                    r.Exit();
                }

                entities.Clear();
            }
            internal readonly Dictionary<IModelEntity, CaptureRunner> entities = new Dictionary<IModelEntity, CaptureRunner>();
        }
    }
}
