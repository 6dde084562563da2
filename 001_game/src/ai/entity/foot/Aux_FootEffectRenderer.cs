/*
 * Spawns pooled effect prefabs at the entity's feet each time its animator reports a ground-hit
 * event. Add hands back one shared, reference-counted slot per prefab, and a slot takes part only
 * while its use count is above zero. Enter hooks on_fire onto a watcher component on the entity's
 * animator. Each event then spawns one instance per live slot, placed at the entity's position and
 * yaw, and tracks it with a foot_player. Tick drops slots whose count has fallen to zero and
 * returns expired instances to the pool. Exit unhooks the callback.
 */
using pure.stateMachine;
using pure.ticker;
using pure.assetdb;
using pure;
using System.Collections.Generic;
using pure.utils.memory;
using pure.database;
using pure.utils.animation;
using game.physic;

namespace game.ai.entity.foot
{
    public class Aux_FootEffectRenderer : IAuxInternalTick
    {
        /// <summary>
        /// A slot counts as available only while _usage &gt; 0. A new slot starts at zero, so the
        /// caller must call Use before the next Tick, or RemoveOn will drop the slot.
        /// </summary>
        class effect_slot : IRefCounter
        {
            internal UnityEngine.GameObject prefab { get; }
            internal float duration { get; }
            int _usage;

            internal bool available { get { return _usage > 0; } }
            internal effect_slot(UnityEngine.GameObject go, float d)
            {
                prefab = go;
                duration = d;
            }

            void IRefCounter.Use()
            {
                _usage++;
            }

            void IRefCounter.Release()
            {
                _usage--;
            }
        }

        private IModelEntity _entity;
        private List<effect_slot> _effects = new List<effect_slot>();
        private List<foot_player> _players = new List<foot_player>();

        struct remove_struct : ArrayUtils.ICheck<effect_slot>
        {
            public bool Check(effect_slot v)
            {
                return !v.available;
            }
        }

        /// <summary>
        /// Only HIT_GROUD_EVENT is passed on to the callback, and every other event id is ignored.
        /// </summary>
        protected class animator_watcher : UnityEngine.MonoBehaviour
        {
            internal System.Action callback;
            protected void fire_animator_event(int e)
            {
                if (e == AnimatorType.HIT_GROUD_EVENT && callback != null)
                {
                    callback();
                }
            }
        }

        /// <summary>
        /// An existing watcher is reused, so repeated Enter calls on the same animator never stack
        /// several watcher components.
        /// </summary>
        static animator_watcher get_watcher(UnityEngine.Component a)
        {
            var ret = a.GetComponent<animator_watcher>();
            if (!ret)
            {
                ret = a.gameObject.AddComponent<animator_watcher>();
            }
            return ret;
        }

        animator_watcher _watcher;
        /// <summary>
        /// Slots that exist but have no users are skipped, and so are slots whose prefab has been
        /// destroyed or is null.
        /// </summary>
        void on_fire()
        {
            for (var i = 0; i < _effects.Count; i++)
            {
                var eff = _effects[i];

                if (eff.available)
                {
                    if (eff.prefab)
                    {
                        var go = GameObjectPool.Get(eff.prefab, LifeMode.SceneLife);
                        GameObjectUtils.SetActive(go, true);
                        go.transform.position = _entity.position;
                        // Only the entity's yaw is copied, so the effect stays upright whatever
                        // the model's pitch or roll.
                        go.transform.eulerAngles = new UnityEngine.Vector3(0, _entity.orientation, 0);

                        var dll = go.GetComponent<pure.scene.asset.FxBulletPrefab_Dll>();
                        if (dll)
                        {
                            dll.Play();
                        }
                        _players.Add(new foot_player(go, eff.duration));
                    }
                }
            }
        }

        /// <summary>
        /// Slots are shared by prefab identity. A second Add with the same prefab returns the first
        /// slot and keeps its original duration, even when a different duration is passed.
        /// </summary>
        public IRefCounter Add(UnityEngine.GameObject prefab, float duration)
        {
            for (var i = 0; i < _effects.Count; i++)
            {
                if (_effects[i].prefab == prefab)
                {
                    return _effects[i];
                }
            }
            var ret = new effect_slot(prefab, duration);
            _effects.Add(ret);
            return ret;
        }

        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = entity as IModelEntity;
        }

        void IAuxiliary.Enter()
        {
            var animator = _entity.physic.animator;
            _watcher = get_watcher(animator);
            // The handler is removed before it is added, so entering twice still subscribes
            // on_fire only once.
            _watcher.callback -= on_fire;
            _watcher.callback += on_fire;
        }

        void ITicker.Tick(double now)
        {
            // Unused slots are pruned first, so a slot released since the last tick spawns nothing
            // more.
            ArrayUtils.RemoveOn(_effects, new remove_struct());
            // The loop runs backwards so that RemoveAt does not shift the elements still to be
            // visited.
            for (var i = _players.Count - 1; i >= 0; i--)
            {
                if (!_players[i].move_next())
                {
                    _players.RemoveAt(i);
                }
            }
        }

        void IAuxiliary.Exit()
        {
            // The Unity null check also covers Exit being called before Enter, or after the
            // watcher component was destroyed.
            if (_watcher)
            {
                _watcher.callback -= on_fire;
                _watcher = null;
            }
        }

        private class foot_player
        {
            UnityEngine.GameObject _instance;

            readonly float _due;

            internal foot_player(UnityEngine.GameObject go, float duration)
            {
                _instance = go;
                // The deadline uses unscaled time, so pausing or slowing the game does not
                // lengthen an effect's life.
                _due = SystemTime.unityUnScaleTime + duration;
            }
            internal bool move_next()
            {
                var ret = true;
                // Expiry is strict. An instance spawned at 10.0 with a duration of 0.5 is returned
                // on the first tick after 10.5, and move_next returns false even if the object is
                // already gone.
                if (SystemTime.unityUnScaleTime > _due)
                {
                    if (_instance)
                    {
                        GameObjectPool.Back(_instance);
                        _instance = null;
                    }
                    ret = false;
                }
                return ret;
            }
        }
    }
}
