/*
 * Plays one flying experience effect as an auxiliary attached to a model entity. Enter creates
 * load_process, and each Tick advances it by one step; once the process is finished, or there is
 * none, the unit detaches itself from the entity. The process loads the skin prefab and takes an
 * instance from the pool. It rises flyHeight above the start over upDuration, waits interval
 * seconds, then chases a point flyHeight above the entity and calls the Lua callback with the
 * original table. A missing prefab, FlyExpCurve or speedCurve ends the process early without
 * calling the callback, and Exit returns the instance to the pool.
 */
using System;
using System.Collections;
using game.ai;
using game.ai.entity;
using game.manager;
using pure.assetdb;
using pure.stateMachine;
using pure.ticker;
using pure.utils.memory;
using UnityEngine;
using XLua;
using Object = UnityEngine.Object;
using pure.lua;

namespace dorlabex.UI
{
    public class FlyExpUnit : IAuxInternalTick
    {
        readonly Vector3 _startPos;

        readonly string _skin;

        readonly LuaFunction _cb;
        readonly LuaTable _data;

        IEnumerator _process;

        GameObject _go;

        FlyExpCurve _curveData;

        Vector3 _newPos;

        IModelEntity _entity;

        /// <summary>
        /// The Lua table must hold a "position" Vector3 and a "skin" string, and the same table is
        /// later passed back to the callback.
        /// </summary>
        public FlyExpUnit(LuaTable u, LuaFunction callback)
        {
            _data = u;
			_startPos = _data.Get<Vector3>("position");
            _skin = _data.Get<string>("skin");
            _cb = callback;
        }
    
        /// <summary>
        /// Points the forward axis from the current position toward the position about to be set,
        /// so the object faces its direction of travel.
        /// </summary>
        static void update_rotate(GameObject go, Vector3 lastPos)
        {
            var dir = lastPos - go.transform.position;

            Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, dir);
            go.transform.rotation = rotation;
        }

        IEnumerator flyup_process()
        {
            float time = 0;

            while (true)
            {
                time += Time.deltaTime;


                // Vector3.Lerp clamps t, so the rise lands exactly on target once time ≥
                // upDuration. For example, upDuration 0.5 at 60 frames a second takes about 30
                // frames.
                float t = time / _curveData.upDuration;

                Vector3 target = _startPos + Vector3.up * _curveData.flyHeight;

                _newPos = Vector3.Lerp(_startPos, target, t);

                update_rotate(_go, _newPos);

                _go.transform.position = _newPos;

                if (_newPos == target)
                {
                    break;
                }

                yield return null;
            }

            float interval = 0;
            while (true)
            {
                interval += Time.deltaTime;
                if (interval >= _curveData.interval)
                {
                    break;
                }

                yield return null;
            }
        }

        IEnumerator fly2target_process()
        {
            float progress = 0;
            var curveData = _curveData.speedCurve;
            if (curveData == null)
                yield break;

            while (true)
            {
                Vector3 lastPos = _go.transform.position;

                // The target is re-read every frame, so the effect follows a moving entity.
                Vector3 target = _entity.position + Vector3.up * _curveData.flyHeight;

                var distance = Vector3.Distance(lastPos, target);

                // progress/(progress+distance) is the share of the path covered so far, and it is
                // fed into speedCurve. For example, 3 units travelled with 1 left evaluates the
                // curve at 0.75. The step is that value × deltaTime × velocity.
                float newDelta = curveData.Evaluate(progress / (progress + distance)) * Time.deltaTime * _curveData.velocity;
            
                progress += newDelta;

                var newDir = (target - lastPos).normalized;

                Vector3 d = newDir * newDelta;
                    
                _newPos = _go.transform.position + d;

                update_rotate(_go, _newPos);

                _go.transform.position = _newPos;

                // Stops within 0.3 units rather than exactly on target, because steps are not
                // clamped to the remaining distance.
                if (Vector3.Distance(_newPos, target) < 0.3f)
                {
                    break;
                }

                yield return null;
            }

            _cb?.Action(_data);
        }

        IEnumerator load_process()
        {
            PrefabLoader loader = new PrefabLoader();
            var e = loader.Load(_skin, (AssetLife)10);

            while (e.MoveNext())
            {
                yield return null;
            }

            if (!loader.prefab)
                yield break;

            _go = GameObjectPool.Get(loader.prefab, LifeMode.LongLife);
            _curveData = _go.GetComponentInChildren<FlyExpCurve>();
            if (!_curveData)
                yield break;

            var root = SceneCenter.root ? SceneCenter.root.transform : null;
            _go.transform.SetParent(root, false);
            GameObjectUtils.SetActive(_go, true);
            _go.transform.position = _startPos;

            e = flyup_process();
            while (e.MoveNext())
            {
                yield return null;
            }

            e = fly2target_process();
            while (e.MoveNext())
            {
                yield return null;
            }
        }

        /// <summary>
        /// Returns while the process still has steps left; otherwise it detaches from the entity
        /// given by SetEntity.
        /// </summary>
        void ITicker.Tick(double now)
        {
            if (_process != null && _process.MoveNext())
            {
                return;
            }

            _process = null;
            _entity.Detach(this);
        }

        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = (IModelEntity)entity;
        }

        void IAuxiliary.Enter()
        {
            _process = load_process();
        }

        void IAuxiliary.Exit()
        {
            if (_go)
            {
                GameObjectPool.Back(_go);
            }

            _go = null;
        }
    }
}
