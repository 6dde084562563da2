/*
 * Shows a pooled marker effect at this entity's position while the camera's followed entity holds
 * this entity's id in its HostFocus target slot. Each Tick re-evaluates that condition and passes
 * it to set_active. set_active takes an instance from GameObjectPool, plays its FxBulletPrefab_Dll
 * if one is present and parents it to the scene root, or it returns the instance to the pool. The
 * activated setter follows the same rules. Exit returns any marker and sets a flag, so later ticks
 * only repeat that cleanup.
 */
using game.ai.entity;
using game.manager;
using pure.scene.asset;
using pure.stateMachine;
using pure.ticker;
using pure.utils.memory;
using UnityEngine;

namespace game.ai.auxliliary
{
    public class Aux_AttackFocus : IAuxInternalTick
    {
        private readonly GameObject _prefab;
        private Transform _self;
        private IModelEntity _entity;
        private long _me;
        private bool _active;
        private bool _exit;

        public bool activated
        {
            get
            {
                return _active;
            }
            set
            {
                // An unchanged value returns early, so ticks where focus stays the same neither
                // fetch nor return pool objects.
                if (_active == value)
                {
                    return;
                }
                _active = value;
                // Turning off hands the instance back, and turning on fetches only when none is
                // held, so _self never holds more than one pooled marker.
                if (!_active && _self)
                {
                    GameObjectPool.Back(_self.gameObject);
                    _self = null;
                }
                else if (_active && !_self)
                {
                    GameObject gameObject = GameObjectPool.Get(this._prefab, LifeMode.LongLife);
                    _self = gameObject.transform;
                    GameObjectUtils.SetActive(gameObject, true);
                    FxBulletPrefab_Dll component = gameObject.GetComponent<FxBulletPrefab_Dll>();
                    if (component)
                    {
                        component.Play();
                    }
                    _self.SetParent(SceneCenter.rootTransform);
                }
            }
        }

        private void set_active(bool value)
        {
            if (_active == value)
            {
                return;
            }
            _active = value;
            if (!_active && _self)
            {
                GameObjectPool.Back(_self.gameObject);
                _self = null;
            }
            else if (_active && !_self)
            {
                GameObject gameObject = GameObjectPool.Get(this._prefab, LifeMode.LongLife);
                _self = gameObject.transform;
                GameObjectUtils.SetActive(gameObject, true);
                FxBulletPrefab_Dll component = gameObject.GetComponent<FxBulletPrefab_Dll>();
                if (component)
                {
                    component.Play();
                }
                _self.SetParent(SceneCenter.rootTransform);
            }
        }

        public Aux_AttackFocus(GameObject prefab)
        {
            this._prefab = prefab;
        }

        void IAuxiliary.SetEntity(IEntity val)
        {
            this._entity = (IModelEntity)val;
            // The id is cached here and compared every tick against the followed entity's
            // HostFocus slot.
            this._me = _entity.id;
        }

        void IAuxiliary.Enter()
        {
        }

        void ITicker.Tick(double now)
        {
            // Once Exit has run, every tick only returns a held marker and skips the focus check.
            if (this._exit)
            {
                do_exit();
                return;
            }
            var target = SceneCenter.followTarget as IModelEntity;
            // If the followed entity's HostFocus slot holds 42 and this entity's id is 42, the
            // marker shows. A null or non-model follow target hides it.
            this.set_active(target != null && target.targets.GetSlot(TargetType.HostFocus) == this._me);
            if (this._self)
            {
                // The marker is parented to the scene root, not to the entity, so it is moved to
                // the entity's position each tick.
                this._self.position = this._entity.position;
            }
        }

        private void do_exit()
        {
            if (_self)
            {
                GameObjectPool.Back(this._self.gameObject);
                _self = null;
            }
        }

        void IAuxiliary.Exit()
        {
            this.do_exit();
            this._exit = true;
        }
    }
}
