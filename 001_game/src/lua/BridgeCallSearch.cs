/*
 * Finds entities in an entity's sight for Lua scripts. CountSurround counts matching targets, and
 * SearchTargets returns their ids in a 1-based Lua table ordered nearest first. Both look up the
 * host by id and run the sight query with a fixed search range of 5 and the requested SightWork.
 * An entity is kept only if its type bits meet entityType, is_validate accepts it for the relation
 * mask and, for NPCs, its npcType bits meet npcType.
 */
using pure.lua;
using pure;
using pure.utils.memory;
using XLua;
using System;
using UnityEngine;
using game.ai.entity;
using game.mono.range;
using game.manager;

namespace game.lua
{
    [LuaNameSpace][LuaCallCSharp]
    public static class BridgeCallSearch
    {
        [LuaNameSpace]
        public static int CountSurround(long id, SightData sight, int relation,int entityType, int npcType)
        {
            // Defaults work to 1, which the full overload casts to SightWork.
            return CountSurround(id, sight, relation, entityType, npcType, 1);
        }

        [LuaNameSpace]
        public static int CountSurround(long id, SightData sight, int relation,int entityType, int npcType, int work)
        { 
            var host = EntityManager.Find<IModelEntity>(id);
            // An unknown host id counts as zero targets.
            if (host == null) return 0;
            using (var arrayVo = default(RecycleListVO<IModelEntity>))
            {
                var entities = arrayVo.list;
                SightSearch search = new SightSearch();
                search.agent = SightAgent.Agent(host);
                search.aoi = host.aoi;
                search.searchRange = 5;
                search.work = (SightWork)work;
                sight.GetInsight(in search, entities);
                int sum = 0;
                for (int i = 0; i < entities.Count; i++)
                {
                    var entity = entities[i];
                    // The filters are bit masks: a target passes when any of its bits overlaps the
                    // mask, so an entityType of 0 matches nothing.
                    if (((int)entity.entityType & entityType) != 0 &&
                       is_validate(entity, host, (Relation)relation)
                       )
                    {
                        // The npcType mask applies only to NPC entities; entities of other types
                        // skip this test.
                        if ((entity.entityType & EntityType.Npc) != 0 && ((int)entity.npcType & npcType) == 0)
                        {
                            continue;
                        }
                        sum++;
                    }
                }
                return sum;
            }
        }

        /// <summary>
        /// Rejects inactive or invisible targets and targets in Back, Plot or Execute mode. It then
        /// requires the host's relation to the target to share at least one bit with the relation
        /// mask.
        /// </summary>
        static bool is_validate(IModelEntity t, IModelEntity host, Relation relation)
        {
            if (!t.active) return false;
            if (!t.visible) return false;
            if (t.mode == game.mono.data.ActionMode.Back) return false;
            if (t.mode == game.mono.data.ActionMode.Plot) return false;
            if (t.mode == game.mono.data.ActionMode.Execute) return false;
            var relate = host.GetRelationTo(t);
            return (relation & relate) != 0;
        }

        /// <summary>
        /// 搜索范围内的目标列表(可能是实体entity或可搜索的存有目标Id的数组) 一维数组第k个索引从1开始
        /// </summary>
        /// <param name="id"></param>
        /// <param name="sight">该实体对象掌管的范围数据</param>
        /// <param name="entityType"></param>
        /// <param name="npcType"></param>
        /// <param name="relation"></param>
        /// <param name="work">参见<see cref="SightWork"/></param>
        /// <returns></returns>
        [LuaNameSpace]
        public static LuaTable SearchTargets(long id, SightData sight, int entityType, int npcType, int relation, int work)
        {
            var host = EntityManager.Find<IModelEntity>(id);
            // An unknown host gives null, while a known host with no matches gives an empty table.
            if (host == null) return null;
            using (var arrayVo = default(RecycleListVO<IModelEntity>))
            {
                var entities = arrayVo.list;
                var search = new SightSearch();
                search.agent = SightAgent.Agent(host);
                search.aoi = host.aoi;
                search.searchRange = 5;
                search.work = (SightWork)work;
                sight.GetInsight(in search, entities);
                var ret = LuaManager.NewTable();
                if (entities.Count > 1){
                    // Sorts ascending by distance to the host. The comparer never returns 0, so
                    // entities at equal distance have no fixed relative order.
                    entities.Sort((a,b)=>{
                        if(a.DistanceTo(host) < b.DistanceTo(host)) return -1;
                        return 1;
                    });
                }
                // Lua arrays start at 1, and index advances only for kept entities. With three
                // entities found and the middle one rejected, the ids land at indices 1 and 2.
                int index = 1;
                for (int i = 0; i < entities.Count; i++)
                {
                    var entity = entities[i];
                    if (((int)entity.entityType & entityType) != 0 &&
                       is_validate(entity, host, (Relation)relation)
                       )
                    {
                        if ((entity.entityType & EntityType.Npc) != 0 && ((int)entity.npcType & npcType) == 0)
                        {
                            continue;
                        }
                        ret.Set(index++, entity.id);
                    }
                }
                return ret;
            }
        }

    }
}
