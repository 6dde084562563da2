using game.ai.entity;
using game.ai.firefx;
using game.ai.machine.vo;
using pure.stateMachine;
using pure.ticker;

namespace game.ai.utils
{
    /// <summary>
    /// Casts a skill on the entity at once, outside its state machine, as the skill itself says
    /// (unlike Aux_Skill, which casts at an assigned position); detaches when the attack ends or
    /// the entity dies.
    /// </summary>
    public sealed class Aux_SkillChangeBody : IAuxInternalTick
    {
        private IModelEntity _entity;
        private readonly AttackVO _vo;
        private AttackRunner _runner;

        public int typeSkillId => _vo.typeSkillId;

        public Aux_SkillChangeBody(AttackVO vo)
        {
            _vo = vo;
        }

        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = entity as IModelEntity;
        }

        void IAuxiliary.Enter()
        {
            _runner = new AttackRunner();
            _runner.SetEntity(_entity).SetVO(_vo).Enter();
        }

        void ITicker.Tick(double now)
        {
            if (_runner == null) return;
            _runner.Tick(now);
            if (_runner.Done || !_entity.active)
                _entity.Detach(this);
        }

        void IAuxiliary.Exit()
        {
            if (_runner == null) return;
            _runner.Dispose();
            _runner = null;
        }
    }
}
