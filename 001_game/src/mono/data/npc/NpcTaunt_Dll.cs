using System.Collections.Generic;
using game.ai.entity;
using game.ai.firefx;
using game.mono.range;
using pure.stateMachine;
using UnityEngine;

namespace game.mono.data.npc
{
    /// <summary>
    /// On a summoned NPC's prefab: attached to the NPC, every interval seconds it makes the
    /// matching units in its sight take the NPC as their current target, as the fx:taunt node
    /// does once.
    /// </summary>
    public abstract class NpcTaunt_Dll : MonoBehaviour, IAuxInternalTick
    {
        public SightData sight = new SightData(SightShape.Round, 5, 360, 1, default);
        public EntityType entityType = EntityType.Host | EntityType.Player | EntityType.Npc;
        public NpcType npcType = NpcType.Npc;
        public Relation relate = Relation.Enemy;
        public float interval = 1;

        private IModelEntity _entity;
        private double _next;
        private readonly List<IModelEntity> _found = new List<IModelEntity>();

        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = entity as IModelEntity;
        }

        void IAuxiliary.Enter()
        {
            _next = 0;
        }

        void IAuxiliary.Exit()
        {
            _found.Clear();
        }

        void pure.ticker.ITicker.Tick(double now)
        {
            if (_entity == null || now < _next) return;
            _next = now + interval;
            Taunt();
        }

        /// <summary>
        /// Sets the NPC as the current target of every matching unit in sight now.
        /// </summary>
        public void Taunt()
        {
            _found.Clear();
            var search = new SightSearch
            {
                aoi = _entity.aoi,
                agent = SightAgent.Agent(_entity),
                searchRange = 10,
                work = SightWork.Hit,
            };
            sight.GetInsight(in search, _found);
            foreach (var e in _found)
            {
                if (!FireFxInput.IsValid(e, _entity, relate, false)) continue;
                if ((e.entityType & entityType) == 0) continue;
                if ((e.entityType & EntityType.Npc) != 0 && (e.npcType & npcType) == 0) continue;
                e.targets.Set(TargetType.Current, _entity);
            }
        }
    }
}
