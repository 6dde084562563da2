/*
 * Base for lists that run as a batch while items may be added, removed or cleared from inside the
 * batch. Execute marks the list as updating and passes the live list to the subclass's OnExecute.
 * During that time, removals and Clear only null out slots and set a purge flag, and the nulls are
 * compacted once OnExecute returns. The backing list is borrowed from ListPool and returned on
 * Dispose or finalization.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using pure.utils.memory;
using System;

namespace pure.ticker
{
    public abstract class UpdateList<T, Arg> : IDisposable, IEnumerable<T> where T : class
    {
        /// <summary>
        /// Borrowed from ListPool and returned on dispose, after which the field is null.
        /// </summary>
        private List<T> m_queue = ListPool<T>.Get();

        [PublicAPI] public string name { get; set; }

        public int size => m_queue.Count;

        /// <summary>
        /// Used only by Contains and Find. Add and Remove use the list's default equality.
        /// </summary>
        [PublicAPI] public IEqualityComparer<T> equalitor = null;

        /// <summary>
        /// An out-of-range index or a disposed list gives null instead of throwing. The read locks
        /// the list itself.
        /// </summary>
        public T this[int index]
        {
            get
            {
                if (m_queue == null)
                    return default(T);
                lock (m_queue)
                {
                    if (index < 0 || index >= m_queue.Count)
                        return default(T);
                    return m_queue[index];
                }
            }
        }

        protected bool disposed { get; private set; } = false;
        protected bool clearing { get; private set; } = false;

        /// <summary>
        /// Ignores null and items already present, returning false for both, so each item is held
        /// at most once.
        /// </summary>
        public bool Add(T t)
        {
            if (t != null && !m_queue.Contains(t))
            {
                m_queue.Add(t);
                return true;
            }

            return false;
        }


        public bool Remove(T t)
        {
            if (t == null)
                return false;
            return Remove(m_queue.IndexOf(t)) != null;
        }

        /// <summary>
        /// Index -1, as IndexOf gives for a missing item, returns null. During Execute the slot is
        /// nulled instead of removed, so indexes stay valid for the running loop, and purge_items
        /// deletes the slot afterwards.
        /// </summary>
        public T Remove(int index)
        {
            if (index == -1)
                return null;

            var t = m_queue[index];
            if (_updating)
            {
                m_queue[index] = null;
                _needpurge = true;
                return t;
            }

            m_queue.RemoveAt(index);
            return t;
        }

        protected abstract void OnExecute(IList<T> queue, Arg arg);

        private bool _needpurge = false;
        private bool _updating = false;

        /// <summary>
        /// finally resets the updating and clearing flags and purges pending removals even if an
        /// entry throws.
        /// </summary>
        public void Execute(Arg arg)
        {
            try
            {
                _updating = true;
                OnExecute(m_queue, arg);
            }
            finally
            {
                _updating = false;
                clearing = false;

                purge_items();
            }
        }

        /// <summary>
        /// Runs only after a removal or Clear made during an update. It walks from the end so that
        /// RemoveAt doesn't shift unvisited entries.
        /// </summary>
        private void purge_items()
        {
            if (disposed || _updating || !_needpurge)
                return;

            _needpurge = false;
            for (int i = m_queue.Count; --i >= 0;)
            {
                var item = m_queue[i];
                if (item == null)
                    m_queue.RemoveAt(i);
            }
        }

        /// <summary>
        /// A null argument reports whether any slot is null. A slot is null only between a removal
        /// during Execute and the purge that follows.
        /// </summary>
        public bool Contains(T item)
        {
            var count = m_queue.Count;
            if (item == null)
            {
                for (var i = 0; i < count; i++)
                {
                    if (m_queue[i] == null)
                        return true;
                }

                return false;
            }

            var comparer = equalitor ?? EqualityComparer<T>.Default;

            for (var i = 0; i < count; i++)
            {
                if (comparer.Equals(m_queue[i], item))
                    return true;
            }

            return false;
        }

        public T Find(T item)
        {
            var count = m_queue.Count;
            if (item == null)
            {
                for (var i = 0; i < count; i++)
                {
                    if (m_queue[i] == null)
                        return m_queue[i];
                }

                return null;
            }

            var comparer = equalitor ?? EqualityComparer<T>.Default;

            for (var i = 0; i < count; i++)
            {
                if (comparer.Equals(m_queue[i], item))
                    return m_queue[i];
            }

            return null;
        }

        /// <summary>
        /// During Execute, every slot is nulled and clearing stays true until Execute ends, which
        /// also stops TickerHeap's loop.
        /// </summary>
        public virtual void Clear()
        {
            clearing = true;
            if (_updating)
            {
                for (var i = 0; i < m_queue.Count; i++)
                    m_queue[i] = null;
                _needpurge = true;
                return;
            }
            m_queue.Clear();
            _updating = false;
            clearing = false;
        }

        /// <summary>
        /// Enumerates the live list, unlike Foreach, which iterates a copy.
        /// </summary>
        public IEnumerator<T> GetEnumerator() => m_queue.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        ~UpdateList()
        {
            do_dispose();
        }

        public void Dispose()
        {
            do_dispose();

            GC.SuppressFinalize(this);
        }

        private void do_dispose()
        {
            if (!disposed)
            {
                disposed = true;

                if (m_queue != null)
                    ListPool<T>.Release(m_queue);

                m_queue = null;
            }
        }

        /// <summary>
        /// Iterates a copy, so the action may add or remove items without breaking the loop.
        /// </summary>
        public void Foreach(Action<T> action)
        {
            foreach (var t in m_queue.ToArray())
            {
                action(t);
            }
        }
    }
}
