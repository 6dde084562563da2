/*
 * Relation rules for an NPC entity: a missing or inactive target is None, and the entity itself is
 * Self.
 */
using game.ai.entity;
using pure.stateMachine;

namespace game.ai.auxliliary
{
    public class Aux_RelationNpc : IAux_Relation, IAuxiliary
    {
        private IModelEntity _entity;

        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = entity as IModelEntity;
        }

        void IAuxiliary.Enter()
        {
        }

        void IAuxiliary.Exit()
        {
        }

        Relation IAux_Relation.GetRalationTo(IModelEntity target)
        {
            if (target == null || !target.active) return Relation.None;
            if (target == _entity) return Relation.Self;
            // Against the host, this NPC reports its own relation; between other entities, equal
            // relation values mean Ally and different ones mean Enemy.
            if (target.isHost)
            {
                return _entity.relation;
            }

            if (_entity.relation != target.relation)
            {
                return Relation.Enemy;
            }
            else
            {
                return Relation.Ally;
            }
        }
    }
}
