using System;
using System.Collections.Generic;

namespace pure.utils.memory
{
    /// <summary>
    /// Keeps released objects for reuse: Get hands back a released one when there is one, else a new
    /// one. onGet runs on every Get, onRelease on every Release. Releasing an object twice throws.
    /// </summary>
    public class ObjectPool<T> where T : new()
    {
        readonly Stack<T> _stack = new Stack<T>();
        readonly Action<T> _onGet;
        readonly Action<T> _onRelease;

        public int countAll { get; private set; }
        public int countActive => countAll - countInactive;
        public int countInactive => _stack.Count;

        public ObjectPool(Action<T> onGet = null, Action<T> onRelease = null)
        {
            _onGet = onGet;
            _onRelease = onRelease;
        }

        public T Get()
        {
            T element;
            if (_stack.Count == 0)
            {
                element = new T();
                countAll++;
            }
            else
            {
                element = _stack.Pop();
            }

            _onGet?.Invoke(element);
            return element;
        }

        public void Release(T element)
        {
            if (_stack.Count > 0 && _stack.Contains(element))
                throw new InvalidOperationException("the object is already released to the pool");
            _onRelease?.Invoke(element);
            _stack.Push(element);
        }

        public void Clear()
        {
            _stack.Clear();
            countAll = countActive;
        }
    }

    /// <summary>
    /// One shared pool of lists per element type; a list comes back empty.
    /// </summary>
    public static partial class ListPool<T>
    {
        static readonly ObjectPool<List<T>> s_pool = new ObjectPool<List<T>>(null, l => l.Clear());

        public static List<T> Get()
        {
            lock (s_pool) return s_pool.Get();
        }

        public static void Release(List<T> toRelease)
        {
            lock (s_pool) s_pool.Release(toRelease);
        }
    }

    public static class HashSetPool<T>
    {
        static readonly ObjectPool<HashSet<T>> s_pool = new ObjectPool<HashSet<T>>(null, l => l.Clear());

        public static HashSet<T> Get()
        {
            lock (s_pool) return s_pool.Get();
        }

        public static void Release(HashSet<T> toRelease)
        {
            lock (s_pool) s_pool.Release(toRelease);
        }
    }

    /// <summary>
    /// A bounded pool: it starts with `prefill` objects made ahead and keeps at most `capacity`
    /// released ones; objects that implement IRecycle are reset as they come back.
    /// </summary>
    public class CachePool<T> where T : class, new()
    {
        readonly Stack<T> _stack;
        readonly int _capacity;

        public CachePool(int prefill, int capacity)
        {
            _capacity = Math.Max(capacity, prefill);
            _stack = new Stack<T>(_capacity);
            for (int i = 0; i < prefill; i++)
                _stack.Push(new T());
        }

        public int count => _stack.Count;

        public T Get()
        {
            return _stack.Count > 0 ? _stack.Pop() : new T();
        }

        public void Back(T o)
        {
            if (o == null) return;
            (o as IRecycle)?.Reset();
            if (_stack.Count < _capacity)
                _stack.Push(o);
        }
    }

    /// <summary>
    /// A list that gives its storage back (cleared) when disposed, to be filled again.
    /// </summary>
    public partial class RecycleList<T> : List<T>, IDisposable
    {
        public RecycleList() { }

        public RecycleList(int capacity) : base(capacity) { }

        public void Dispose()
        {
            Clear();
        }
    }
}
