/*
 * Iterator node over entities the host can see within its chase range. It queries the scene's
 * area-of-interest index with a square around the host sized by the sight radius. It filters
 * candidates by entity and NPC type, mode, chase range and sight, orders them relative to the host
 * position, and runs the children on each candidate until one succeeds. Each candidate is
 * presented as a shared attack message whose sideA is the candidate, and the previous
 * input.message is restored afterwards.
 */
using game.ai.entity;
using game.ai.personality.core;
using game.ai.personality.message;
using game.manager;
using game.mono.data;
using game.mono.range;
using game.physic;
using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.utils.mathTools;
using pure.utils.memory;
using System.Collections.Generic;
using UnityEngine;

namespace game.ai.personality.each
{
    [TreeAttribute("person:iterTargetInSight")]
    public class Personality_IterTargetInSight : PersonalityBase
    {
        public EntityType entityType;
        public NpcType npcType;
        static readonly DistanceComprare s_compare = new DistanceComprare();
        /// <summary>
        /// One message object is reused by all instances; it holds a candidate only while this
        /// node's children run.
        /// </summary>
        static Message_Attack s_task = new Message_Attack();
        protected override void OnStart(PersonalityInput input, PersonalityOutput output)
        {
            var ctx = GetContext<DefaultContext>(input);
            ctx.status = CompStatus.COMPLETE;
        }
        protected override BehaviorStatus OnUpdate(PersonalityInput input, PersonalityOutput output)
        {
            var scene = SceneCenter.aoi;
            // With no scene index there is nothing to search, so the node fails.
            if (scene == null)
                return BehaviorStatus.Failure;

            using (RecycleListVO<IModelEntity> holder = new RecycleListVO<IModelEntity>())
            {
                var list = holder.list;
                var npc = input.npc;
                // The query area is a square of side twice the sight radius, centred on the host.
                // Radius 5 with the host at (10, 3) gives a rect at (5, -2) of size (10, 10),
                // which the filter then narrows down.
                Vector2 vec = Vector2.one * npc.sight.radius;
                Rect rect = new Rect()
                {
                    position = input.host.position.ToVec2() - vec,
                    size = vec * 2,
                };
                scene.GetObjectInArea(in rect, list, new aoi_filter(entityType, npcType, input.host));

                if (list.Count > 1)
                {
                    s_compare.pos = input.host.position;
                    list.Sort(s_compare);
                }

                // The finally block clears the shared message and restores the caller's message.
                // Children must therefore use the candidate during their Update, for example by
                // building a task from sideA, rather than keep the message.
                var last_msg = input.message;
                try
                {
                    return iterator_target(list, input, output) ? BehaviorStatus.Success : BehaviorStatus.Failure;
                }
                finally
                {
                    s_task.Clear();
                    input.message = last_msg;
                }
            }
        }
        bool iterator_target(IList<IModelEntity> arr, PersonalityInput input, PersonalityOutput output)
        {
            // sideB stays null, so a property check on a passive side sees no entity and fails.
            var msg = (Message_Attack)(input.message = s_task);
            for (int i = 0; i < arr.Count; i++)
            {
                var item = arr[i];
                msg.Set(item, null);
                for (int j = 0; j < numChildren; j++)
                {
                    var bt = GetChildAt(j);
                    var state = bt.Update(input, output);
                    if (state != BehaviorStatus.Success)
                        continue;
                    return true;
                }
            }
            return false;
        }

        struct aoi_filter : IAOIPredicator<IModelEntity>
        {
            private readonly Aux_Npc _npc;
            private readonly IModelEntity _me;
            private readonly NpcType _npcType;
            private readonly EntityType _entityType;
            internal aoi_filter(EntityType rt, NpcType nt, IModelEntity me)
            {
                _entityType = rt;
                _npcType = nt;
                _me = me;
                // The host's data must be an Aux_Npc, or this cast throws.
                _npc = (Aux_Npc)me.data;
            }
            bool IAOIPredicator<IModelEntity>.Check(IModelEntity a)
            {
                // Rejects the host itself, inactive or dead entities, entities currently
                // attacking, and entities whose type flags share nothing with the configured ones.
                if (a == _me)
                    return false;
                if (!a.active)
                    return false;
                if ((a.entityType & _entityType) == 0)
                    return false;
                var mode = a.mode;
                if (mode == ActionMode.Dead)
                    return false;
                if (mode == ActionMode.Attack || mode == ActionMode.Attack)
                    return false;
                // NPC entities must also match the configured npcType flags; other entities skip
                // this test.
                if ((a.entityType & EntityType.Npc) != 0 && (a.npcType & _npcType) == 0)
                    return false;
                // A host without a chase range sees no targets at all.
                if (!_npc.TryGetRange(NpcRangeUsage.Chase, out var range))
                    return false;
                return range.InRange(a.position, _me.position) && _npc.sight.InSight(_me, a, SightWork.CanSee);
            }
        }

    }
}
