/*
 * Picks an automatic skill by counting the enemies and allies visible around the pinned centre and
 * passing those counts to BridgeSkillUtils.TryAutoSkill. OnStart fails for flying entities,
 * completes at once if an attack is already queued, and otherwise runs check_target. There,
 * aoi_filter tallies counts while rejecting every entity, so the AOI query fills no list. A skill
 * that TryAutoSkill returns is queued and the action completes; otherwise it fails.
 */
using game.ai.entity;
using game.ai.machine.vo;
using game.lua;
using game.manager;
using game.mono.data;
using game.mono.range;
using game.physic;
using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.utils.mathTools;

namespace dorlabex.ai.entity
{
    public class ClientAct_AutoSkill : CpxAction
    {
        /// <summary>
        /// These masks limit which entity types, and which NPC types among NPCs, are counted.
        /// </summary>
        public EntityType type;
        public NpcType npcType;
        
        /// <summary>
        /// The filter is passed by ref, so the counts it builds up stay in the caller's copy.
        /// </summary>
        struct aoi_filter : IAOIPredicator<IModelEntity>
        {

            public IModelEntity me;
            public EntityType type;
            public NpcType ntype;
            public SightData sight;
            public SightAgent agent;

            public int ally;
            public int enemy;
            
            bool IAOIPredicator<IModelEntity>.Check(IModelEntity m)
            {
   
                if (ReferenceEquals(m, me)) return false;
                if (m.isDisposed) return false;

                switch (m.mode)
                {
                    case ActionMode.Dead:
                        return false;
                }
                
                // An entity passes if any of its type bits is in the type mask.
                if ((m.entityType & type) == 0) 
                {
                    return false;
                }

                if ((m.entityType & EntityType.Npc) != 0)
                {
                    
                    if ((m.npcType & ntype) == 0) 
                    {
                        return false;
                    }
                }

                // Drops are never counted, even when type includes Drop.
                if ((m.entityType & EntityType.Drop) != 0)
                {
                    return false;
                }

                    
                if (!sight.InSight(ref agent, m,
                        SightWork.CanSee))
                {
                    return false;
                }
                    
                
                // An entity whose relation has both Enemy and Ally or Self bits is counted in both
                // tallies.
                var rel = me.GetRelationTo(m);

                if ((rel & Relation.Enemy) != 0)
                {
                    enemy++;
                }

                if ((rel & (Relation.Ally | Relation.Self)) != 0)
                {
                    ally++;
                }

                // Every entity is rejected, so counting is the query's only result.
                return false;
            }
        }
        
        bool check_target(IModelEntity self, out aoi_filter filter)
        {
            filter = default;
            var aoi = SceneCenter.aoi;
            if ((aoi) == null) return false;

            UnityEngine.Vector3 pos = default;
            if (!BrigeAutoFight.GetAutoCener(self, out pos))
            {
                return false;
            }
            
            // The sight radius is the auto-fight range, and the query square spans 1.5 times that
            // radius on each side of the centre.
            var sight = new SightData(SightShape.Round, BrigeAutoFight.GetRange(), 60, 1, default(UnityEngine.Vector3));

            filter = new aoi_filter {me = self, type = type, ntype = npcType, sight = sight};
            
            filter.agent.pos =  pos;
                    
            var extent = UnityEngine.Vector2.one * (sight.radius * 1.5f);
            var rect = new UnityEngine.Rect {
                position = filter.agent.pos.ToVec2() - extent,
                size = extent*2
            };


            // Since nothing is collected, the empty zero collection is enough, and filter comes
            // back holding the counts.
            aoi.GetObjectInArea(ref rect, ZeroCollection<IModelEntity>.Zero, ref filter);
            
            return true;

        }

        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<RpxZero>(input);
            var entity = input.GetEntity<IModelEntity>();

            if ((entity.terrain & TerrainLayer.Fly) != 0)
            {
                ctx.status = CompStatus.FAILURE;
                return;
            }

            var collection = entity.attackCollection;
            // An attack already queued means no new skill is chosen.
            if (collection.next != null)
            {
                ctx.status = CompStatus.COMPLETE;
                return;
            }
            if (!check_target(entity, out var filter))
            {
                ctx.status = CompStatus.FAILURE;
                return;
            }
            
            AttackVO vo = default;
            if (BridgeSkillUtils.TryAutoSkill(entity.id, filter.enemy, filter.ally, out vo))
            {
                collection.Add( vo );
                ctx.status = CompStatus.COMPLETE;
                return;
            }

            ctx.status = CompStatus.FAILURE;
        }

        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {

            var cxt = GetContext<RpxZero>(input);
            
            return cxt.status.Get();
        }
    }
}
