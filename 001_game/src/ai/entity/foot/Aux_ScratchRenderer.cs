/*
 * Draws a scratch trail under the entity, with one pooled Scratch_Dll per prefab that callers
 * share through a reference count. Each tick, a slot with users adds the entity's current position
 * and orientation to its trail. When the count reaches zero the trail is stopped, and Tick removes
 * the slot. A slot is also removed when its component is destroyed or its trail reports empty.
 * Exit stops every slot and clears the list.
 */
using game.mono.fx;
using game.physic;
using pure;
using pure.assetdb;
using pure.stateMachine;
using pure.ticker;
using pure.utils.memory;
using System.Collections.Generic;
using UnityEngine;

namespace game.ai.entity.foot
{
    public class Aux_ScratchRenderer : IAuxInternalTick
    {
        class foot_slot : IRefCounter
        {
            Scratch_Dll _foot;
            int _usage;
            internal GameObject prefab { get; }
            internal foot_slot(GameObject go)
            {
                prefab = go;
                var target = GameObjectPool.Get(go, LifeMode.SceneLife);
                // The scratch object sits under the scene root with its world position kept, so it
                // does not follow the entity's transform.
                target.transform.SetParent(game.manager.SceneCenter.rootTransform, true);

                GameObjectUtils.SetActive(target, true);
                _foot = target.GetComponent<Scratch_Dll>();
                _foot.running = true;
            }

            internal bool MoveNext(double now, IModelEntity self)
            {
                // A missing component makes MoveNext false, and Tick then removes the slot.
                if (!_foot) return false;

                // Releasing the last user turns the trail off. Setting _foot.running to false is
                // what makes the result false and removes the slot on this same tick.
                if (_usage == 0)
                {
                    _foot.running = false;
                }
                else
                {
                    _foot.AddPoint(now, self.position, self.orientation);
                }

                // Both conditions must hold: the trail is running and it is not empty.
                return _foot.running && !_foot.Empty();
            }

            internal void Stop()
            {
                if (_foot)
                {
                    _foot.running = false;
                }
                _foot = null;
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
        private List<foot_slot> _slots = new List<foot_slot>();

        /// <summary>
        /// Deduplicates by prefab reference. A repeat call returns the existing slot, and its count
        /// goes up only when the caller calls Use.
        /// </summary>
        public IRefCounter Add(GameObject prefab)
        {
            for (var i = 0; i < _slots.Count; i++)
            {
                if (_slots[i].prefab == prefab)
                {
                    return _slots[i];
                }
            }
            var ret = new foot_slot(prefab);
            _slots.Add(ret);
            return ret;
        }

        void IAuxiliary.SetEntity(IEntity entity)
        {
            _entity = entity as IModelEntity;
        }

        void IAuxiliary.Enter()
        {
        }

        /// <summary>
        /// Every trail is switched off before the list is dropped, so nothing keeps recording after
        /// the entity exits.
        /// </summary>
        void IAuxiliary.Exit()
        {
            foreach (var s in _slots)
            {
                s.Stop();
            }
            _slots.Clear();
        }

        void ITicker.Tick(double now)
        {
            // Backward iteration keeps the indices valid while finished slots are removed.
            for (var i = _slots.Count - 1; i >= 0; i--)
            {
                if (!_slots[i].MoveNext(now, _entity))
                {
                    _slots[i].Stop();
                    _slots.RemoveAt(i);
                }
            }
        }
    }
}
