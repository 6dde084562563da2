/*
 * Scene-tree condition that counts live entities on one navigation layer and compares that count
 * with a threshold. On each OnUpdate while it runs, it scans every entity from EntityManager. It
 * keeps those on `layer` whose type shares a bit with `entityType`, that are not in `excludeList`,
 * and that are neither inactive nor dead, then compares the tally with `count` using `compare`. A
 * match succeeds; a miss fails at once unless `untilSuccess` keeps it checking on every update.
 */
using System.Collections.Generic;
using game.ai.entity;
using game.manager;
using game.mono.data;
using game.physic;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.utils.enumeration;
using pure.utils.memory;
using UnityEngine;
using pure.utils.mathTools;

namespace game.ai.scenetree
{
    [Tree ("scene:countOnNavLayer")]
    public sealed class SceneAct_CountOnNavLayer : SceneActBase
    {
        public int              layer;
        public ValueCompareType compare;
        public int              count;
        public EntityType       entityType;
        public TargetObject[] excludeList;
        public bool           untilSuccess;

        class Context : BTContext
        {
        }

        protected override void OnStart (SceneInput input, SceneOutput output)
        {
            GetContext<Context> (input).status = CompStatus.RUNING;
        }

        /// <summary>
        /// Each exclusion is resolved against the host on every call, so an entry that later
        /// resolves to a different entity excludes that one instead.
        /// </summary>
        private bool is_execlude (IModelEntity host, IEntity en)
        {
            for (var i = 0; i < excludeList.Length; i++)
            {
                TargetObject to = excludeList [i];
                IModelEntity hostEn;
                if (to.TryGet (host, out hostEn) && hostEn == en)
                    return true;
            }
            return false;
        }

        protected override BehaviorStatus OnUpdate (SceneInput input, SceneOutput output)
        {
            var ctx = GetContext<Context> (input);
            if (ctx.status == CompStatus.RUNING)
            {
                if (is_success (input.host))
                {
                    ctx.status = CompStatus.COMPLETE;
                }
                else if (!untilSuccess)
                {
                    ctx.status = CompStatus.FAILURE;
                }
            }
            return ctx.status == CompStatus.COMPLETE ? BehaviorStatus.Success :
                    ctx.status == CompStatus.FAILURE ? BehaviorStatus.Failure : BehaviorStatus.Running;
        }

        private bool is_success (IModelEntity en)
        {
            var matched = 0;
            using (RecycleListVO<IModelEntity> list = default (RecycleListVO<IModelEntity>))
            {
                List<IModelEntity> l = list.list;
                EntityManager.ToArray<IModelEntity>(l);
                for (var i = 0; i < l.Count; i++)
                {
                    IModelEntity itor = l [i];
                    if (itor.navLayer != layer)
                        continue;
                    EntityType type = itor.entityType;
                    // Bitwise overlap test: an entity passes when any of its type bits is in
                    // entityType, so an entityType of 0 matches nothing.
                    if ((type & entityType) == 0)
                        continue;
                    // The host itself is counted when it passes the filters, unless one of the
                    // exclusions resolves to it.
                    if (is_execlude(en, itor))
                        continue;
                    if (itor.mode == ActionMode.InActivate || itor.mode == ActionMode.Dead)
                        continue;
                    ++matched;
                }
            }
            // The tally is compared with `count` by the configured compare type, and that result
            // alone decides success for this update.
            return FloatMathExtensions.Compare (matched, count, compare);
        }
    }
}
