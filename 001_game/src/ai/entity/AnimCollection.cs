/*
 * Mirrors animator parameters. A Collection maps parameter hashes to slots (type, value, frame)
 * and also holds a playback speed and a frame stamp. One Collection acts as the standard that
 * gameplay writes, and another tracks what was last pushed to a target. Its Update overloads
 * compare the two and send only the changed entries to a Unity Animator, to IAnimatorController
 * instances, or into a list of Action_Animation records. AnimCollection groups a main Collection
 * with named per-bone ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using pure.database.kv;
using pure.utils.animation;
using pure.utils.memory;

namespace game.ai.entity
{
    public class AnimCollection
    {
        #region Collection
        
        public readonly Collection main = new Collection();
        private readonly HashMap<string, Collection> _bones = new HashMap<string, Collection>();

        

        /// <summary>
        /// Bone collections are neither created nor copied by this class; callers assign them
        /// through this indexer.
        /// </summary>
        public Collection this[string key]
        {
            get { return _bones[key]; }
            set { _bones[key] = value; }
        }
        
        public void Copy(AnimCollection rhs)
        {
            // Only main is copied; bone collections keep their current contents.
            if (rhs == null || rhs == this) return;
            main.Copy(rhs.main);
        }

        #endregion

        #region Slot

        public struct Slot
        {
            public Slot(AnimatorControllerParameterType t = AnimatorControllerParameterType.Int, float v = 0f, int f = 0)
            {
                type = t;
                value = v;
                frame = f;
            }

            public AnimatorControllerParameterType type;
            public float value;
            public int frame;

            public override int GetHashCode()
            {
                unchecked
                {
                    var hashCode = (int)type;
                    hashCode = (hashCode * 397)^value.GetHashCode();
                    hashCode = (hashCode * 397)^frame;
                    return hashCode;
                }
            }
            
            public bool Equals(Slot other)
            {
                // Values within 0.00001 count as equal, so 1.0 and 1.000005 match while 1.0 and
                // 1.0001 do not.
                return type == other.type && frame == other.frame && Math.Abs(value - other.value) < 0.00001f;
            }

            public override bool Equals(object obj)
            {
                if (obj is Slot)
                {
                    Slot other = (Slot) obj;
                    return other == this;
                }
                return false;
            }
            
            public static bool operator ==(Slot lhs, Slot rhs)
            {
                return lhs.type == rhs.type && lhs.frame == rhs.frame && (Math.Abs(lhs.value - rhs.value) < 0.00001f);
            }

            public static bool operator !=(Slot lhs, Slot rhs)
            {
                return !(lhs == rhs);
            }

        }

        #endregion
        
        #region collection

        public class Collection
        {
            public float speed = 1f;
            public int frame;

            /// <summary>
            /// String keys go through Animator.StringToHash, so this indexer and the int indexer
            /// address the same entries.
            /// </summary>
            public Slot this[string key]
            {
                get { return _map[Animator.StringToHash(key)]; }
                set { _map[Animator.StringToHash(key)] = value; }
            }

            public Slot this[int key]
            {
                get {return _map[key]; }
                set { _map[key] = value; }
            }
            
            public int Count
            {
                get { return _map.Count; }
            }
            
            public void Get(int at, out int k, out Slot val)
            {
                _map.Get(at, out k, out val);
            }
            
            /// <summary>
            /// Keys are parameter hashes. Entries can also be read by position through Get, which
            /// the Update loops use.
            /// </summary>
            private readonly HashMap<int, Slot> _map = new HashMap<int, Slot>(16);

            public void Update(Animator a, Collection standard)
            {
                // A frame equal to the standard's means this collection already synced that frame,
                // so nothing is sent. Reset and Clear set frame to -1 to force the next sync.
                if (!a || !a.isActiveAndEnabled || standard == null || frame == standard.frame) return;
                frame = standard.frame;
                int at;
                Slot slot;
                for (int c = 0; c < standard._map.Count; c++)
                {
                    standard._map.Get(c, out at, out slot);
                    // The local map records what was last sent, so unchanged parameters are not
                    // set on the animator again.
                    if (_map[at] == slot) continue;
                    _map[at] = slot;
                    AnimatorUtils.SetParameter(a, at, slot.type, slot.value);
                }

                // Speed is compared with the same 0.00001 tolerance as slot values.
                if (Math.Abs(standard.speed - speed) > 0.00001f)
                {
                    speed = standard.speed;
                    a.speed = speed;
                }
            }

            /// <summary>
            /// A one-element buffer reused so that a single controller can go through the list
            /// overload without allocating. It is cleared afterwards so it does not keep the
            /// controller referenced.
            /// </summary>
            static readonly IAnimatorController[] h_help = new IAnimatorController[1];
            
            public void Update(IAnimatorController a, Collection standard)
            {
                // The frame check is left to the list overload.
                if (a == null || !a.active || standard == null) return;
                h_help[0] = a;
                Update(h_help, standard);
                h_help[0] = null;
            }

            public void Update(IList<IAnimatorController> list, Collection standard)
            {
                if(standard == null || frame == standard.frame) return;
                frame = standard.frame;
                int at;
                Slot slot;

                for (int c = 0; c < standard._map.Count; c++)
                {
                    standard._map.Get(c, out at, out slot);
                    if (_map[at] == slot) continue;
                    _map[at] = slot;
                    foreach (var aa in list)
                    {
                        aa.SetValue(at, slot.type, slot.value);
                    }
                }

                if (!(Math.Abs(standard.speed - speed) > 0.00001f)) return;
                speed = standard.speed;
                foreach (var aa in list)
                {
                    aa.speed = speed;
                }
            }

            public void Update(Collection standard, List<game.ai.client.Action_Animation> list)
            {
                if(standard == null || frame == standard.frame) return;
                frame = standard.frame;
                int at;
                Slot slot, cur;

                for (int c = 0; c < standard._map.Count; c++)
                {
                    standard._map.Get(c, out at, out slot);
                    
                    cur = _map[at];
                    
                    // This uses a looser 0.1 tolerance and ignores the slot frame. A skipped slot
                    // is not cached, so drift adds up against the cached value: with 1.0 cached, a
                    // standard of 1.05 is skipped, and a later 1.12 differs by 0.12 and is
                    // recorded.
                    if (cur.type == slot.type && Mathf.Abs(cur.value - slot.value) < 0.1f)
                    {
                        continue;
                    }

                    _map[at] = slot;
                    // This overload records parameters only; speed changes are not recorded.
                    game.ai.client.Action_Animation d = new game.ai.client.Action_Animation();
                    d.name = at;
                    d.type = (int)slot.type;
                    d.value = slot.value;
                    list.Add(d);
                }
            }
            
            
            public void Copy(Collection rhs)
            {
                if (rhs == null) return;
                _map.Copy(rhs._map);
                frame = rhs.frame;
                speed = rhs.speed;
            }
            
            public void RemoveByType(AnimatorControllerParameterType type)
            {
                _map.RemoveAll(o => o.type == type);
            }

            public void RemoveByName(int name)
            {
                _map.Remove(name);
                
            }
            
            public void Reset()
            {
                // Keys are gathered first and removed afterwards, so the positional loop never
                // runs over a map that is being changed.
                using (var recycle = new RecycleListVO<int>())
                {
                    var list = recycle.list;
                    for (int i = 0; i < _map.Count; i++)
                    {
                        _map.Get(i, out var key, out var v);
                        // Triggers survive a Reset. Every other parameter type is dropped, so the
                        // next Update sends it again.
                        if (v.type != AnimatorControllerParameterType.Trigger)
                        {
                            list.Add(key);
                        }
                    }

                    foreach (var key in recycle.list)
                    {
                        _map.Remove(key);
                    }
                }
                
                speed = 1f;
                frame = -1;
            }

            /// <summary>
            /// Unlike Reset, this also drops triggers.
            /// </summary>
            public void Clear()
            {
                _map.Clear();
                speed = 1f;
                frame = -1;
            }
        }

        #endregion
    }
}
