/*
 * Maps keys to values with open addressing and double hashing over parallel arrays, and keeps a
 * dense index so entries can be walked by position 0 to Count-1. _keys holds each slot's status,
 * its key and its position; _values holds the slot's value; _indexer maps each position back to
 * its slot. Lookups, Add and Remove follow the same probe sequence. Remove leaves a Removed marker
 * in the slot and moves the last position into the freed one. Instances can also come from, and go
 * back to, a shared static pool.
 */
using System;
using System.Collections.Generic;
using pure.utils.memory;

namespace pure.database.kv
{
    public class HashMap<TK, TV>
    {
        /// <summary>
        /// Lock taken by the indexer, Add, Contains, TryGet, Remove, Get, Copy and Clear.
        /// </summary>
        private readonly object _root = new object();

        /// <summary>
        /// Set only by the static Get, so Back returns to the pool only maps that came from it.
        /// </summary>
        private bool _pooling = false;
        [System.NonSerialized]
        private int _size = 0;
        /// <summary>
        /// A slot with neither flag is empty and ends a lookup, while a Removed slot makes the
        /// lookup keep probing past it.
        /// </summary>
        private Entry[] _keys;
        private TV[] _values;
        /// <summary>
        /// Maps a position to its slot for positions 0 to _size-1; a live Entry.ptr is the inverse,
        /// so _indexer[e.ptr] is e's slot.
        /// </summary>
        private int[] _indexer;
        private IEqualityComparer<TK> _comparer;

        [Flags]
        private enum Status
        {
            Data = 1,
            Removed = 2
        }

        private struct Entry
        {
            internal Status status;
            internal TK key;
            internal int ptr;
        }

        public int Capacity { get; private set; }
        public int Count { get { return _size; } }

        public TV this[TK key]
        {
            get
            {
                lock (_root)
                {
                    var loc = find_location(key);
                    // A missing key yields default(TV), which looks the same as a stored default;
                    // TryGet tells the two apart.
                    return loc == -1 ? default(TV) : _values[loc];
                }
            }
            set { Add(key, value); }
        }

        #region < Pool >
        public static HashMap<TK, TV> Get()
        {
            var h = pool.Get();
            h._pooling = true;
            return h;
        }

        public static void Back(HashMap<TK, TV> val)
        {
            if (val._pooling)
            {
                // Clearing before release means a reused map starts empty; maps not taken from the
                // pool are left untouched.
                val.Clear();
                pool.Release(val);
            }
        }

        private static readonly ObjectPool<HashMap<TK, TV>> pool = new ObjectPool<HashMap<TK, TV>>();
        #endregion

        public HashMap() : this(4)
        {
        }

        public HashMap(int size) : this(size, EqualityComparer<TK>.Default)
        {
        }

        public HashMap(IEqualityComparer<TK> comparer) : this(4, comparer)
        {
        }

        public HashMap(int capcity, IEqualityComparer<TK> comparer)
        {
            // The probe sequence reaches every slot only when Capacity and the step share no
            // factor, which holds if GetPrime returns a prime.
            Capacity = HashHelpers.GetPrime(capcity);
            _keys = new Entry[Capacity];
            _values = new TV[Capacity];
            _indexer = new int[Capacity];
            _comparer = comparer;
        }

        private static int hash_0(int code, int m)
        {
            return code % m;
        }

        private static int hash_1(int code, int m)
        {
            // Example for code 10 and m 7: hash_0 gives 3 and hash_1 gives 1 + 10 % 6 = 5, so
            // probing visits 3, 1, 6, 4 and so on. The step lies in 1 to m-1, never 0.
            return 1 + ((code) % (m - 1));
        }

        /// <summary>
        /// Writes into the first slot on the chain that holds no data (empty or Removed), or
        /// overwrites the value when a slot with an equal key comes first. idx is the next free
        /// position and advances only for a new entry. Taking the arrays as parameters lets
        /// ensure_capacity fill new arrays before swapping them in. Returns the slot, or -1 if
        /// Capacity-1 probes find no place.
        /// </summary>
        private static int add(TK key, TV value, IList<Entry> keys, IList<TV> values, IList<int> indexer,
            int capacity, ref int idx, IEqualityComparer<TK> comparer)
        {
            // The sign bit is masked so the modulo results can't be negative; the hash comes from
            // key.GetHashCode, not from the comparer.
            var h = key.GetHashCode() & int.MaxValue;
            var h0 = HashMap<TK, TV>.hash_0(h, capacity);
            var h1 = HashMap<TK, TV>.hash_1(h, capacity);

            int loc = h0;
            for (int i = 1; i < capacity; i++)
            {
                var s = keys[loc];
                if (comparer.Equals(s.key, key))
                {
                    if ((s.status & Status.Data) == 0)
                    {
                        keys[loc] = new Entry { status = Status.Data, key = key, ptr = idx };
                        indexer[idx] = loc;
                        idx++;
                    }

                    values[loc] = value;

                    return loc;
                }

                if ((s.status & Status.Data) == 0)
                {
                    keys[loc] = new Entry { key = key, status = Status.Data, ptr = idx };
                    values[loc] = value;
                    indexer[idx] = loc;

                    idx++;

                    return loc;
                }

                var loc2 = (h0 + i * h1) % capacity;
                if (loc2 == loc)
                {
                    throw new Exception($"{h}, m:{capacity}, h0:{h0}, h1:{h1}, p:{loc2}");
                }
                loc = loc2;
            }
            return -1;
        }

        private void ensure_capacity(int min)
        {
            // Grows once the count would reach three quarters of Capacity. For example, with
            // Capacity 7, adding a sixth entry (6 ≥ 5.25) rebuilds the table at GetPrime(14).
            if (min < Capacity * 0.75)
                return;

            var cap = HashHelpers.GetPrime(Capacity * 2);
            var keys = new Entry[cap];
            var values = new TV[cap];
            var indexer = new int[cap];
            var idx = 0;

            // Re-inserts live entries in slot order. This drops the Removed markers and renumbers
            // positions, so positions read through Get before growth no longer hold.
            for (int i = 0; i < _keys.Length; i++)
            {
                if ((_keys[i].status & Status.Data) != 0)
                {
                    HashMap<TK, TV>.add(_keys[i].key, _values[i], keys, values, indexer, cap, ref idx, _comparer);
                }
            }
            _keys = keys;
            _indexer = indexer;
            _values = values;
            Capacity = cap;
            _size = idx;
        }

        /// <summary>
        /// Probes like add, skipping Removed slots and stopping at the first empty one; it checks
        /// at most Capacity-1 slots and returns -1 if the key isn't met.
        /// </summary>
        private int find_location(TK key)
        {
            var h = key.GetHashCode() & int.MaxValue;
            var h0 = hash_0(h, Capacity);
            var h1 = hash_1(h, Capacity);

            int loc = h0;
            for (int i = 1; i < Capacity; i++)
            {
                var s = _keys[loc];
                if ((s.status & Status.Removed) == 0)
                {
                    if ((s.status & Status.Data) == 0)
                    {
                        return -1;
                    }

                    if (_comparer.Equals(_keys[loc].key, key))
                    {
                        return loc;
                    }
                }

                var loc2 = (h0 + i * h1) % Capacity;
                if (loc2 == loc)
                {
                    throw new Exception($"{h}, m:{Capacity}, h0:{h0}, h1:{h1}, p:{loc2}");
                }
                loc = loc2;
            }
            return -1;
        }

        public int Add(TK key, TV value)
        {
            lock (_root)
            {
                // A key already held further along its probe chain than a removed slot is set
                // there, not added again into the removed slot.
                var loc = find_location(key);
                if (loc != -1)
                {
                    _values[loc] = value;
                    return loc;
                }
                // Growth comes before the insert so the new entry is placed in the final arrays.
                ensure_capacity(_size + 1);
                return add(key, value, _keys, _values, _indexer, Capacity, ref _size, _comparer);
            }
        }

        public bool Contains(TK key)
        {
            lock (_root)
            {
                return find_location(key) != -1;
            }
        }

        public bool TryGet(TK key, out TV value)
        {
            lock (_root)
            {
                var loc = find_location(key);
                if (loc != -1)
                {
                    value = _values[loc];
                    return true;
                }
                value = default(TV);
                return false;
            }
        }

        public int Remove(TK key)
        {
            lock (_root)
            {
                var loc = find_location(key);
                if (loc != -1)
                {
                    Entry removed = _keys[loc];
                    // A marker, rather than an empty slot, keeps later keys on the same chain
                    // reachable by find_location.
                    _keys[loc] = new Entry { status = Status.Removed };
                    _size--;
                    var ptr = removed.ptr;
                    // Example: with positions [A, B, C], removing A sets _size to 2, moves C into
                    // position 0 and clears position 2, giving [C, B]. Removing the last position
                    // skips the move.
                    if (ptr != _size)
                    {
                        var lastLoc = _indexer[_size];
                        Entry last = _keys[lastLoc];
                        last.ptr = ptr;
                        _keys[lastLoc] = last;
                        _indexer[ptr] = lastLoc;
                    }
                    _indexer[_size] = -1;
                }

                // Returns the freed slot or -1; the Removed marker stays until growth or Clear.
                return loc;
            }
        }

        public void RemoveAll(Predicate<TV> predicate)
        {
            // Keys are collected first because each Remove moves the last position into the freed
            // one, so removing while walking positions would skip entries.
            using (var rl = ListPool<TK>.AllocGuard())
            {
                for (int i = 0; i < _size; i++)
                {
                    var _loc = _indexer[i];
                    if (predicate(_values[_loc]))
                    {
                        rl.list.Add(_keys[_loc].key);
                    }
                }

                foreach (var k in rl.list)
                {
                    Remove(k);
                }
            }
        }

        public void Get(int idx, out TK key, out TV value)
        {
            lock (_root)
            {
                if (idx < 0 || idx >= _size)
                {
                    throw new ArgumentOutOfRangeException("idx");
                }

                // Positions follow insertion order only until a Remove or a growth reorders them.
                var loc = _indexer[idx];
                key = _keys[loc].key;
                value = _values[loc];
            }
        }

        public void Copy(HashMap<TK, TV> src)
        {
            lock (_root)
            {
                // Each array is reallocated only when it is shorter than the source's; otherwise
                // it is cleared and reused before the copy.
                if (_indexer.Length < src._indexer.Length)
                {
                    _indexer = new int[src._indexer.Length];
                }
                else
                {
                    Array.Clear(_indexer, 0, _indexer.Length);
                }

                if (_keys.Length < src._keys.Length)
                {
                    _keys = new Entry[src._keys.Length];
                }
                else
                {
                    Array.Clear(_keys, 0, _keys.Length);
                }

                if (_values.Length < src._values.Length)
                {
                    _values = new TV[src._values.Length];
                }
                else
                {
                    Array.Clear(_values, 0, _values.Length);
                }

                Capacity = src.Capacity;
                _size = src._size;
                if (_size > 0)
                {
                    Array.Copy(src._indexer, _indexer, src._indexer.Length);
                    Array.Copy(src._keys, _keys, src._keys.Length);
                    Array.Copy(src._values, _values, src._values.Length);
                }
            }
        }

        public void Clear()
        {
            lock (_root)
            {
                // Keeps the current Capacity and array sizes while wiping every slot, Removed
                // markers included.
                Array.Clear(_indexer, 0, _indexer.Length);
                Array.Clear(_keys, 0, _keys.Length);
                Array.Clear(_values, 0, _values.Length);
                _size = 0;
            }
        }
    }
}
