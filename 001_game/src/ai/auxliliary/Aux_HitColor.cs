/*
 * Pooled auxiliary that flashes an entity's hit shader value, fading HitCeoff from 1 to 0 over a
 * short interval and then detaching itself. Exit resets the value to 0 and returns the instance to
 * the pool, so it must not be used afterward.
 */
using game.ai.entity;
using pure.stateMachine;
using pure.ticker;
using pure.utils;
using pure.utils.material;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.auxliliary
{
    public class Aux_HitColor : IAuxInternalTick
    {
        private IModelEntity _entity;
        private const float INETERVAL = 0.2f;

        public static Aux_HitColor Get()
        {
            return pool.Get();
        }

        private static ObjectPool<Aux_HitColor> pool = new ObjectPool<Aux_HitColor>();
        private double _start;
        private double _end;

        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = entity as IModelEntity;
        }

        void IAuxiliary.Enter()
        {
            _start = _entity.time.time;
            // The flash lasts INETERVAL, in the units of entity time.
            _end = _start + INETERVAL;
        }

        void ITicker.Tick(double now)
        {
            if (now > _end)
            {
                _entity.Detach<Aux_HitColor>(this);
                return;
            }

            // The fade is linear: start 5.0, end 5.2 and now 5.15 give 0.05 / 0.2 = 0.25.
            var co = (float)((_end - now) / (_end - _start));
            new SetShaderPropertyFloatJob().Call(_entity, ShaderProperty.HitCeoff, co);
        }

        void IAuxiliary.Exit()
        {
            new SetShaderPropertyFloatJob().Call(_entity, ShaderProperty.HitCeoff, 0);
            _entity = null;
            pool.Release(this);
        }
    }
}
