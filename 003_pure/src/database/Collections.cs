using System;
using System.Collections.Generic;

namespace pure.database
{
    /// <summary>
    /// One shared empty array per element type.
    /// </summary>
    public static class ZeroBuffer<T>
    {
        public static readonly T[] Buffer = new T[0];
    }

    /// <summary>
    /// Numbers distinct values in the order they are first added: Add gives a value's index, the
    /// same index every time the same value comes again.
    /// </summary>
    public class ValuePool<T> : IDisposable
    {
        readonly List<T> _values = new List<T>();
        readonly Dictionary<T, int> _index = new Dictionary<T, int>();

        public int Count => _values.Count;

        public T this[int index] => _values[index];

        public int Add(T value)
        {
            if (_index.TryGetValue(value, out var i))
                return i;
            i = _values.Count;
            _values.Add(value);
            _index.Add(value, i);
            return i;
        }

        public int IndexOf(T value)
        {
            return _index.TryGetValue(value, out var i) ? i : -1;
        }

        public void Clear()
        {
            _values.Clear();
            _index.Clear();
        }

        public void Dispose()
        {
            Clear();
        }
    }

    /// <summary>
    /// A plain growable list.
    /// </summary>
    public class SimpleList<T> : List<T>
    {
        public SimpleList() { }

        public SimpleList(int capacity) : base(capacity) { }
    }

    /// <summary>
    /// A set kept in a list: Remove moves the last item into the hole, so order is not kept but
    /// indexing and iteration stay cheap.
    /// </summary>
    public class UnorderedSet<T> : ICollection<T>
    {
        readonly List<T> _items = new List<T>();
        readonly Dictionary<T, int> _index = new Dictionary<T, int>();

        public int Count => _items.Count;

        public T this[int index] => _items[index];

        public bool Contains(T item) => _index.ContainsKey(item);

        public bool IsReadOnly => false;

        void ICollection<T>.Add(T item) => Add(item);

        public void CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);

        public bool Add(T item)
        {
            if (_index.ContainsKey(item)) return false;
            _index.Add(item, _items.Count);
            _items.Add(item);
            return true;
        }

        public bool Remove(T item)
        {
            if (!_index.TryGetValue(item, out var i)) return false;
            var last = _items.Count - 1;
            if (i != last)
            {
                var moved = _items[last];
                _items[i] = moved;
                _index[moved] = i;
            }
            _items.RemoveAt(last);
            _index.Remove(item);
            return true;
        }

        public void Clear()
        {
            _items.Clear();
            _index.Clear();
        }

        public List<T>.Enumerator GetEnumerator() => _items.GetEnumerator();

        IEnumerator<T> IEnumerable<T>.GetEnumerator() => _items.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }

    /// <summary>
    /// Table sizes for hash maps: the smallest prime at least as large as asked for.
    /// </summary>
    public static class HashHelpers
    {
        public static int GetPrime(int min)
        {
            if (min < 3) return 3;
            for (int i = min | 1; i < int.MaxValue; i += 2)
            {
                if (is_prime(i)) return i;
            }
            return min;
        }

        static bool is_prime(int candidate)
        {
            int limit = (int)Math.Sqrt(candidate);
            for (int d = 3; d <= limit; d += 2)
            {
                if (candidate % d == 0) return false;
            }
            return true;
        }
    }
}
