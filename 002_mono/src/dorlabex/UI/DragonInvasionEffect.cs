/*
 * Shows the dragon and effect for the attached entity by loading them, keeping them at fixed
 * offsets from it and returning them to the pool. Enter reads the scene's invasion field and
 * builds a coroutine that loads the dragon, then the effect, and spawns each under the scene root.
 * Tick steps that coroutine, fixes the end time once, and moves whatever has spawned. The timeout
 * and Exit both end in release. SetEntity must run before the first Tick, which reads the entity's
 * position.
 */
using System.Collections;
using dorlabex.server;
using game.ai.entity;
using game.manager;
using pure.assetdb;
using pure.stateMachine;
using pure.ticker;
using pure.utils.memory;
using UnityEngine;

namespace dorlabex.UI
{
    /// <summary>
    /// Shows the invasion on the entity it is attached to: the dragon prefab of the scene's
    /// dragonType and the effect prefab, each at its offset from the entity, following it. After
    /// the scene's duration (when above zero) both go back to the pool; Exit returns them as well.
    /// </summary>
    public class DragonInvasionEffect : IAuxInternalTick
    {
        private IModelEntity _entity;
        private IEnumerator  _process;
        private GameObject   _dragon;
        private GameObject   _effect;
        private Vector3      _dragonOffset;
        private Vector3      _effectOffset;
        private float        _duration;
        private double       _endTime = -1;

        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = (IModelEntity)entity;
        }

        void IAuxiliary.Enter()
        {
            var field = BattleFieldDragonInvasion.s_instance;
            // With no field, nothing is loaded and Tick has no objects to move.
            if (!field)
            {
                return;
            }

            _dragonOffset = field.dragonOffset;
            _effectOffset = field.effectOffset;
            _duration     = field.duration;
            var type      = field.dragonType;
            // An out-of-range dragonType, such as -1 or the prefab count, gives a null path, so
            // only the effect loads.
            string dragon = field.dragonPrefabs != null && type >= 0 && type < field.dragonPrefabs.Length
                ? (string)field.dragonPrefabs[type]
                : null;
            string effect = field.effectPrefab != null ? (string)field.effectPrefab : null;
            _process = load(dragon, effect);
        }

        private IEnumerator load(string dragon, string effect)
        {
            if (!string.IsNullOrEmpty(dragon))
            {
                var loader = new PrefabLoader();
                var w      = loader.Load(dragon, AssetLife.SceneLife);
                while (w.MoveNext()) yield return null;
                // A failed load leaves no dragon; the effect is still shown.
                if (loader.prefab) _dragon = spawn(loader.prefab);
            }

            if (!string.IsNullOrEmpty(effect))
            {
                var loader = new PrefabLoader();
                var w      = loader.Load(effect, AssetLife.SceneLife);
                while (w.MoveNext()) yield return null;
                if (loader.prefab) _effect = spawn(loader.prefab);
            }
        }

        private static GameObject spawn(GameObject prefab)
        {
            var go = GameObjectPool.Get(prefab);
            go.transform.SetParent(SceneCenter.root.transform);
            GameObjectUtils.SetActive(go, true);
            return go;
        }

        void ITicker.Tick(double now)
        {
            // Each tick runs the loader up to its next yield. Once the loader finishes, it is
            // cleared so it is never stepped again.
            if (_process != null && !_process.MoveNext())
            {
                _process = null;
            }

            // The duration counts from the first tick after Enter.
            if (_endTime < 0)
            {
                // For example, a duration of 5 with a first tick at 100 ends at 105. A duration of
                // zero or less never ends on its own.
                _endTime = _duration > 0 ? now + _duration : double.MaxValue;
            }

            if (now >= _endTime)
            {
                // _endTime is not reset, so every later tick also lands here and returns before
                // moving anything.
                release();
                return;
            }

            var p = _entity.position;
            if (_dragon) _dragon.transform.position = p + _dragonOffset;
            if (_effect) _effect.transform.position = p + _effectOffset;
        }

        void IAuxiliary.Exit()
        {
            release();
        }

        private void release()
        {
            // Dropping the coroutine first keeps an unfinished load from spawning an object after
            // the release.
            _process = null;
            if (_dragon)
            {
                GameObjectPool.Back(_dragon);
                _dragon = null;
            }

            if (_effect)
            {
                GameObjectPool.Back(_effect);
                _effect = null;
            }
        }
    }
}
