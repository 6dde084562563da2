/*
 * Stores typed values under long keys, with one slot object per key. The first Set for a key fixes
 * the type of that slot, and a later Set with another type throws. Remove and Clear never delete
 * slots. They only mark them empty and reset the value, so a key keeps its type for the life of
 * the board, and reads from an empty slot report no value.
 */
using System;
using System.Collections.Generic;

namespace pure.stateMachine.machine
{
    public class Blackboard
    {
        private Dictionary<long, ICache> _map = new();

        /// <summary>
        /// A slot with its value type hidden, so one dictionary can hold slots of different value
        /// types. ok tells whether the slot holds a value.
        /// </summary>
        private interface ICache
        {
            bool ok { get; set; }
            void Clear();
        }

        private class ValueC<T> : ICache
        {
            internal T value;
            private bool _ok;

            bool ICache.ok
            {
                get => _ok;
                set => _ok = value;
            }

            void ICache.Clear()
            {
                _ok = false;
                value = default;
            }
        }

        public void Set<T>(long key, T val)
        {
            if (!_map.TryGetValue(key, out var cache))
            {
                cache = new ValueC<T>();
                _map.Add(key, cache);
            }

            // A slot created earlier with another T fails this test. For example, Set<int>(5, 1)
            // followed by Set<string>(5, "a") throws.
            if (cache is ValueC<T> cc)
            {
                cc.value = val;
                cache.ok = true;
            }
            else
            {
                throw new Exception($"black board {key} must be typeof {typeof(T)} ");
            }
        }

        public bool TryGet<T>(long key, out T val)
        {
            if (!_map.TryGetValue(key, out var cache) || !cache.ok)
            {
                val = default;
                return false;
            }

            // Casts straight to the slot type, so the caller must ask with the type the key was
            // first set with, or the cast throws.
            val = ((ValueC<T>)cache).value;
            return true;
        }

        /// <summary>
        /// Returns null both for a key never set and for a cleared slot. Only a slot of a different
        /// type throws.
        /// </summary>
        public T Get<T>(long key) where T : class
        {
            if (!_map.TryGetValue(key, out var cache) || !cache.ok)
            {
                return default;
            }

            if (cache is not ValueC<T> cc)
            {
                throw new Exception($"black board [{key}] {cache} is not typeof {typeof(T)} ");
            }

            return cc.value;
        }

        public void Remove(long key)
        {
            if (_map.TryGetValue(key, out var cache))
                cache.Clear();
        }

        /// <summary>
        /// Clears the key only when it holds this exact instance, compared by reference, so a value
        /// already replaced by another Set is left alone.
        /// </summary>
        public void Remove<T>(long key, T val) where T : class
        {
            if (_map != null && TryGet<T>(key, out var v) && v == val)
            {
                Remove(key);
            }
        }

        public void Clear()
        {
            if (_map == null)
                return;

            foreach (var cache in _map.Values)
            {
                cache.Clear();
            }
        }
    }
}
