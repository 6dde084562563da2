/*
 * Plays a fixed list of animator parameter changes on a model entity, one at a time, holding each
 * for its duration in entity time. Enter creates the coroutine and each Tick advances it by one
 * step. After the last entry the coroutine clears itself and detaches from the entity. SetEntity
 * must run before Enter, because the coroutine reads the entity.
 */
using System.Collections;
using game.ai.entity;
using game.ai.machine.vo;
using pure.stateMachine;
using pure.ticker;
using UnityEngine;

namespace game.ai.auxliliary
{
    public class Aux_AnimQueue : IAuxInternalTick
    {
        private IModelEntity _entity;
        private readonly AnimVO[] _anims;
        private IEnumerator _process;

        public Aux_AnimQueue(AnimVO[] anims)
        {
            this._anims = anims;
        }

        public void SetEntity(IEntity entity)
        {
            this._entity = entity as IModelEntity;
        }

        public void Enter()
        {
            _process = process();
        }

        public void Tick(double now)
        {
            if (_process!=null)
            {
                _process.MoveNext();
            }
        }

        private IEnumerator process()
        {
            for (int i = 0; i < _anims.Length; i++)
            {
                AnimVO anim = _anims[i];
                AnimatorSetJob job = new AnimatorSetJob();
                job.Call(_entity, anim.name, (AnimatorControllerParameterType)anim.type, anim.value);
                // The deadline is measured in entity time: a duration of 0.5 set at time 10 holds
                // until time reaches 10.5. A duration of zero or less never yields, so the next
                // entry is applied in the same tick.
                var due = _entity.time.time + anim.duration;
                while (_entity.time.time < due)
                {
                    yield return null;
                }
            }
            _process = null;
            this._entity.Detach(this);
        }

        public void Exit()
        {
        }
    }
}
