/*
 * Casts one attack at an assigned position through its own AttackRunner and then detaches. Enter
 * sets the fire location and, when a target was given, that target and its current position,
 * before entering the runner.
 */
using game.ai.entity;
using game.ai.firefx;
using game.ai.machine;
using game.ai.machine.vo;
using pure.stateMachine;
using pure.ticker;

namespace game.ai.auxliliary
{
    //在指定（已赋位置） 释放技能
    public sealed class Aux_Skill : IAuxInternalTick
    {
        private IModelEntity _entity;
        private readonly IModelEntity _target;
        private readonly AttackVO _vo;
        private AttackRunner _runner;

        public int typeSkillId => _vo.typeSkillId;

        public Aux_Skill(AttackVO vo, IModelEntity target = null)
        {
            _target = target;
            _vo = vo;
        }

        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = entity as IModelEntity;
        }

        void IAuxiliary.Enter()
        {
            _vo.type = FireLocation.AssignPosition;
            //技能有指定目标的情况 
            if (_target != null)
            {
                _vo.target = _target;
                _vo.position = _target.position;
            }

            _runner = new AttackRunner();
            _runner.SetEntity(_entity).SetVO(_vo).Enter();
        }

        void ITicker.Tick(double now)
        {
            if (_runner != null)
            {
                _runner.Tick(now);
                // The auxiliary detaches when the runner finishes or the caster becomes inactive;
                // Exit disposes the runner and nulls it so later ticks do nothing.
                if (_runner.Done || !_entity.active)
                    _entity.Detach(this);
            }
        }

        void IAuxiliary.Exit()
        {
            if (_runner != null)
            {
                _runner.Dispose();
                _runner = null;
            }
        }
    }
}
