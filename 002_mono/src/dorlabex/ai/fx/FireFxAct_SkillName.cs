/*
 * Attaches a helper to the caster that loads the skill-name prefab, follows the caster and removes
 * itself after duration seconds, while the action itself completes on its first step. The caster
 * steps the helper once per tick. Each tick advances the load by one step, checks the end time and
 * moves the loaded object to the caster's position. Exit drops a load that has not finished and
 * returns the object to the pool.
 */
using System.Collections;
using game.ai.entity;
using game.ai.firefx;
using game.manager;
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine;
using pure.ticker;
using pure.utils.memory;
using UnityEngine;

namespace dorlabex.ai.fx
{
    /// <summary>
    /// Shows the skill-name prefab on the caster for duration seconds and succeeds at once; the
    /// display goes on by itself and follows the caster.
    /// </summary>
    public sealed class FireFxAct_SkillName : FirefxAction
    {
        public string prefab;
        public float duration;

        protected override void OnStart(FireFxInput input, FireFxOutput output)
        {
            var host = input.host;
            if (host != null && !host.isDisposed && !string.IsNullOrEmpty(prefab))
            {
                // With no live host or with an empty prefab name, nothing is attached, but the
                // action still completes.
                host.Attach(new aux_skill_name(prefab, duration));
            }
            GetContext<DefaultContext>(input).status = CompStatus.COMPLETE;
        }

        protected override BehaviorStatus OnUpdate(FireFxInput input, FireFxOutput output)
        {
            return BehaviorStatus.Success;
        }

        private sealed class aux_skill_name : IAuxInternalTick
        {
            private readonly string _prefab;
            private readonly float  _duration;
            private IModelEntity    _entity;
            private IEnumerator     _process;
            private GameObject      _go;
            /// <summary>
            /// A negative value means no tick has happened yet.
            /// </summary>
            private double          _endTime = -1;

            internal aux_skill_name(string prefab, float duration)
            {
                _prefab   = prefab;
                _duration = duration;
            }

            void IAuxiliary.SetEntity(IEntity entity)
            {
                // The entity must be a model entity, because its position and Detach are used.
                _entity = (IModelEntity)entity;
            }

            void IAuxiliary.Enter()
            {
                // The load is only created here; each Tick advances it by one step.
                _process = load();
            }

            private IEnumerator load()
            {
                var loader = new PrefabLoader();
                var w      = loader.Load(_prefab, AssetLife.SceneLife);
                while (w.MoveNext()) yield return null;
                // A failed load shows nothing; the helper still leaves after the duration.
                if (!loader.prefab) yield break;
                _go = GameObjectPool.Get(loader.prefab);
                // The object goes under the scene root rather than the caster, and Tick copies the
                // caster's position onto it.
                _go.transform.SetParent(SceneCenter.root.transform);
                GameObjectUtils.SetActive(_go, true);
            }

            void ITicker.Tick(double now)
            {
                // The duration counts from the first tick.
                if (_endTime < 0)
                {
                    // If the first tick comes at now = 10 with duration 2, the helper leaves on
                    // the first tick where now is at least 12; with duration 0 it leaves on its
                    // first tick.
                    _endTime = now + _duration;
                }

                if (_process != null && !_process.MoveNext())
                {
                    _process = null;
                }

                if (now >= _endTime)
                {
                    // Returns right after detaching, so the position is not updated on the last
                    // tick.
                    _entity.Detach(this);
                    return;
                }

                if (_go)
                {
                    _go.transform.position = _entity.position;
                }
            }

            void IAuxiliary.Exit()
            {
                // Dropping the load means it will not go on to take an object from the pool after
                // the helper has left.
                _process = null;
                if (_go)
                {
                    GameObjectPool.Back(_go);
                    _go = null;
                }
            }
        }
    }
}
