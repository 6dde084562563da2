/*
 * Renders a light shield with a pooled prefab that follows the shield's position and yaw, and
 * swaps to a death prefab when the shield's mode becomes Dead. Each prefab load runs as a
 * coroutine in _loading that Tick advances. While a load is pending, the mode, the position and
 * the death timer are not updated. Once the death prefab load has finished and deadTime has passed
 * since the mode change, the shield is marked for disposal.
 */
using System.Collections;
using game.mono.data;
using game.physic;
using pure.assetdb;
using pure.utils.memory;
using UnityEngine;

using Vector3 = UnityEngine.Vector3;

namespace game.ai.entity
{
    public class AuxShield_Renderer : pure.stateMachine.IAuxInternalTick
    {
        private ILightShield _shield;
        private GameObject _go;
        private Vector3 _position;
        private float _rotate;
        /// <summary>
        /// Clock value at which the mode switched to Dead.
        /// </summary>
        private double _deadBegin;
        private ActionMode _mode;
        private readonly string _prefab;
        private readonly string _deadPrefab;
        private readonly float _deadTime;
        
        public AuxShield_Renderer(XLua.LuaTable setting)
        {
            _prefab = setting.Get<string>("prefab");
            _deadPrefab = setting.Get<string>("deadPrefab");
            _deadTime = setting.Get<float>("deadTime");
        }
        public void SetEntity(pure.stateMachine.IEntity entity)
        {
            _shield = entity as ILightShield;
        }
        public void Enter()
        {
            _loading = change(_prefab);
        }

        /// <summary>
        /// The iterator body does not run until the next Tick calls MoveNext, so the old instance
        /// stays visible until then before it goes back to the pool.
        /// </summary>
        private IEnumerator change(string asset)
        {
            if(_go)
                GameObjectPool.Back(_go);
            _go = null;
            var loader = new PrefabLoader();
            var e = loader.Read(asset, AssetLife.SceneLife);
            while (e.MoveNext()) yield return null;
            var prefab = loader.prefab;
            if (prefab)
            {
                _go = GameObjectPool.Get(prefab);
                GameObjectUtils.SetActive(_go, true);
                update_position(true);
                var fx = _go.GetComponent<pure.scene.asset.FxBulletPrefab_Dll>();
                if (fx)
                    fx.Play();
            }
            else {
                _go = null;
            }
        }

        void update_mode(double now)
        {
            var mode = _shield.mode;
            if (mode != _mode)
            {

                _mode = mode;
                if (_mode == ActionMode.Dead)
                {
                    _deadBegin = now;
                    _loading = change(_deadPrefab);
                }
            }
        }
        void update_position(bool force)
        {
            if (_go)
            {
                var pos = _shield.position;
                if (force || _shield.position != _position)
                {
                    _go.transform.position = pos;
                    _position = pos;
                }
                var yaw = _shield.orientation;
                // Yaw is rewritten only when it moves by more than 0.001 degrees, unless a new
                // instance forces it.
                if (force || Mathf.Abs(_shield.orientation - _rotate) > 0.001f)
                {
                    _rotate = yaw;
                    _go.transform.rotation = Quaternion.Euler(0,yaw,0);
                }
            }
        }

        IEnumerator _loading;
        public void Tick(double now)
        {
            if (_loading != null && _loading.MoveNext() == false)
                _loading = null;
            if (_loading == null)
            {
                update_mode(now);
                update_position(false);
                // _deadBegin is stamped before the death prefab loads, so load time counts toward
                // the wait. With deadTime 1.5 and death at 10, a load that finishes at 12 marks
                // disposal on that same tick.
                if (_mode == ActionMode.Dead && now - _deadBegin > _deadTime)
                    _shield.MarkWillDispose();
            }
        }

        public void Exit()
        {
            if (_go)
                GameObjectPool.Back(_go);
            _go = null;
        }
    }
}
