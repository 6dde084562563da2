using System;
using System.Collections;
using System.Collections.Generic;

namespace pure.database
{
    /// <summary>
    /// A first-in first-out queue of at most max items: queueing onto a full one drops the oldest.
    /// </summary>
    public class RepeatQueue<T> : IEnumerable<T>
    {
        private readonly LinkedList<T> _items = new LinkedList<T>();
        private readonly int _max;

        public RepeatQueue(int max)
        {
            _max = Math.Max(1, max);
        }

        public int Count => _items.Count;

        public void Enqueue(T item)
        {
            if (_items.Count >= _max)
            {
                _items.RemoveFirst();
            }
            _items.AddLast(item);
        }

        public T Dequeue()
        {
            if (_items.Count == 0)
            {
                throw new InvalidOperationException("queue is empty");
            }
            var v = _items.First.Value;
            _items.RemoveFirst();
            return v;
        }

        /// <summary>
        /// Takes out every item of type TU that the predicate holds for.
        /// </summary>
        public int Remove<TU>(Func<TU, bool> predicate) where TU : T
        {
            var n = 0;
            var node = _items.First;
            while (node != null)
            {
                var next = node.Next;
                if (node.Value is TU u && predicate(u))
                {
                    _items.Remove(node);
                    n++;
                }
                node = next;
            }
            return n;
        }

        public void Clear()
        {
            _items.Clear();
        }

        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
