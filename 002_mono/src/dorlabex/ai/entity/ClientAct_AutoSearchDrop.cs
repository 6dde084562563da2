/*
 * Finds the drop nearest the entity within range of its pinned centre and stores it as the target
 * of the drop collection. OnStart runs try_search once and stores COMPLETE or FAILURE in the zero
 * context, which OnUpdate reports. try_search queries the AOI over a square around the centre.
 * aoi_filter keeps the entities the collection accepts that lie within round sight of the centre,
 * and the one closest to the entity itself is chosen.
 */
using game.ai.client;
using game.ai.entity;
using game.lua;
using game.mono.data;
using game.mono.range;
using game.physic;
using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;

namespace dorlabex.ai.entity
{
    public class ClientAct_AutoSearchDrop : CpxAction
    {
        /// <summary>
        /// Returns false when there is no pinned centre, no AOI, or no match. The collection is
        /// purged before the AOI check.
        /// </summary>
        private static bool try_search(IModelEntity model, Aux_DropCollection collection)
        {
            Vector3 pos = default;
            if (!BrigeAutoFight.GetAutoCener(model , out pos))
            {
                return false;
            }
            
            
            var aoi = model.aoi;
            collection.Purge();
            if (aoi == null) return false;
            // The pooled list is returned when the using block ends.
            using (RecycleListVO<IModelEntity> say = default)
            {
                var buffer = say.list;
                    
                var range = BrigeAutoFight.GetRange();
                    
                var rect = new Rect();

                // The query square is 1.5 times the range on each side, with the pinned centre at
                // its centre; the circle check around the pinned centre does the exact filtering. For
                // range 10, the square is 30 by 30.
                var extent = Vector2.one * (range * 1.5f);
                rect.position = pos.ToVec2() -extent;
                rect.size = extent * 2;
                var filter = new aoi_filter {
                    sight = new SightData(SightShape.Round, range, 60, 1, default(Vector3)),
                    collection = collection,
                    center = pos,
                };
                aoi.GetObjectInArea(ref rect, buffer, filter);

                
                
                // The nearest entity is chosen by squared distance to the entity, not to the
                // centre. Items at 4 and 9 pick the one at 4, and a tie keeps the earlier item.
                IModelEntity check_entity = null;
                float distance = float.PositiveInfinity;
                for (int i = 0; i < buffer.Count; i++)
                {
                    var item = buffer[i];
                    var sq = (item.position - model.position).sqrMagnitude;

                    if (sq < distance)
                    {
                        check_entity = item;
                        distance = sq;
                    }
                }

                if (check_entity == null) return false;


                // The chosen drop becomes the target and is also added to drops.
                collection.target = check_entity;
                collection.drops.Add(check_entity);


                return true;
            }

        }


        /// <summary>
        /// aoi_filter keeps only drops the collection accepts that can be seen from the pinned
        /// centre.
        /// </summary>
        struct aoi_filter : IAOIPredicator<IModelEntity>
        {
            public SightData sight;
            public Aux_DropCollection collection;
            public Vector3 center;
            bool IAOIPredicator<IModelEntity>.Check(IModelEntity m)
            {
                // When the collection's autoPick is on, entities that pass the Auto check are left
                // out of this search.
                if (collection.autoPick && collection.Check(m, DropCheckMode.Auto))
                {
                    return false;
                }
                
                var sightAgent = new SightAgent {
                    pos = center,
                };
                return collection.Check(m, DropCheckMode.Default) &&
                       sight.InSight(ref sightAgent, m, SightWork.CanSee);
            }
        }


        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            
            var cxt = GetContext<RpxZero>(input);
            var entity = input.GetEntity<IModelEntity>();
            var collection = entity.GetAttach<Aux_DropCollection>();
            
            var result = try_search(entity, collection);
            // The result is fixed here; OnUpdate only reports it.
            cxt.status = result ? CompStatus.COMPLETE : CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {

            var cxt = GetContext<RpxZero>(input);
            return cxt.status.Get();
        }
    }
}
