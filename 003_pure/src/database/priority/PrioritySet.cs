/*
 * Keeps items in a list ordered from highest to lowest priority. An item equal by SameTo to one
 * already held updates that one and moves it, instead of being added twice. Add finds the target
 * position in one pass, then shifts the items between the old and new positions by one to place
 * the item. Enumeration walks the live list in that order.
 */
using System.Collections;
using System.Collections.Generic;

namespace pure.database.priority
{
    public class PrioritySet<T> : IEnumerable<T> where T : class, IPrioritySetable
    {
        private List<T> _invokeList = new List<T>();

        public int Count { get { return _invokeList.Count; } }

        internal void Add(T item)
        {
            var cnt = _invokeList.Count;

            T existItem = null;
            var existIdx = -1;
            var insertIdx = -1;
            // During the scan, insertIdx becomes the first position whose priority is below the
            // new one, so items of equal priority keep arrival order with the newcomer after them.
            var priority = item.priority;
            for (var i = 0; i < cnt; i++)
            {
                var _item = _invokeList[i];
                var _p = _item.priority;
                // A match is updated in place through UpdateBy and takes the new priority; its own
                // slot still counts in the scan.
                if (_item.SameTo(item))
                {
                    existIdx = i;
                    _item.UpdateBy((IPrioritySetable)item);
                    _item.priority = priority;

                    existItem = _item;

                    // When a match lowers its priority, its slot is judged by the next item's
                    // priority, so it stays in place when that neighbor is already below the new
                    // value.
                    if (_p > priority && i < cnt - 1)
                    {
                        _p = _invokeList[i + 1].priority;
                    }
                }
                if (insertIdx == -1 && _p < priority)
                {
                    insertIdx = i;
                }
            }
            // Taking the item out of existIdx moves every later position down by one, so a target
            // after it shifts back one.
            if (existIdx != -1 && existIdx < insertIdx)
            {
                insertIdx--;
            }

            // A new item is appended first so the shifting below handles new and existing items
            // the same way.
            if (existItem == null)
            {
                existItem = item;
                _invokeList.Add(existItem);
                existIdx = cnt;
                cnt++;
            }

            if (insertIdx == -1)
            {
                // No lower priority was found, so the item goes last.
                insertIdx = cnt - 1;
            }

            // Example: with priorities [5, 3, 1], a new item of 4 gives insertIdx 1 and existIdx
            // 3; positions 2 and 1 shift up by one and the item lands at 1, giving [5, 4, 3, 1].
            if (insertIdx < existIdx)
            {
                for (int i = existIdx; i > insertIdx; i--)
                {
                    _invokeList[i] = _invokeList[i - 1];
                }

                _invokeList[insertIdx] = existItem;
            }
            else if (insertIdx > existIdx)
            {
                for (int i = existIdx; i < insertIdx; i++)
                {
                    _invokeList[i] = _invokeList[i + 1];
                }

                _invokeList[insertIdx] = existItem;
            }
        }

        /// <summary>
        /// Removes only the first item matching SameTo; nothing happens if none matches.
        /// </summary>
        internal void Remove(IPrioritySetable item)
        {
            for (int i = 0, imax = _invokeList.Count; i < imax; i++)
            {
                if (_invokeList[i].SameTo(item))
                {
                    _invokeList.RemoveAt(i);
                    break;
                }
            }
        }

        internal void Clear()
        {
            _invokeList.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            // The enumerator reads the live list, so it sees changes made during enumeration.
            return new Enumerator<T>(_invokeList);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private class Enumerator<T1> : IEnumerator<T> where T1 : class
        {
            private List<T> _list;
            int _index = -1;

            public object Current
            {
                get
                {
                    if (_index < 0 || _index > _list.Count)
                        return null;
                    return _list[_index];
                }
            }

            T IEnumerator<T>.Current
            {
                get
                {
                    if (_index < 0 || _index > _list.Count)
                        return null;
                    return _list[_index];
                }
            }

            public Enumerator(List<T> list)
            {
                _list = list;
            }

            public bool MoveNext()
            {
                _index++;
                // Enumeration also stops at the first null entry.
                return _index < _list.Count && _list[_index] != null;
            }

            public void Reset()
            {
                _index = -1;
            }

            public void Dispose()
            {
                _list = null;
            }
        }
    }
}
