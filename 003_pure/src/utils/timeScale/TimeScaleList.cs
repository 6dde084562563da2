/*
 * Holds time-scale requests that each expire at a due time, and answers GetScale by combining the
 * ones that have not expired. The result is recomputed at most once per frame number, and that
 * pass also removes expired entries. All access goes through _root, and Dispose returns the pooled
 * list.
 */
using pure.utils.memory;
using System;
using System.Collections.Generic;

namespace pure.utils.timeScale
{
    public class TimeScaleList : IDisposable
    {
        List<TimeScaleData> _list = ListPool<TimeScaleData>.Get();
        public void Add(TimeScaleData value)
        {
            lock (_root)
            {
                _list.Add(value);
            }
        }
        public void Clear()
        {
            lock (_root)
            {
                _list.Clear();
            }
        }
        long _frame;
        TimeScale _scale;
        bool _disposed;
        void cache(double now, long frame)
        {
            // A second call for the same frame returns the cached scale even if now or the list
            // has changed.
            if (_frame == frame)
            {
                return;
            }
            _frame = frame;
            _scale = TimeScale.one;
            // Walking backwards lets RemoveAt drop expired entries without skipping the next one.
            for (int i = _list.Count - 1; i >= 0; --i)
            {
                TimeScaleData value = _list[i];
                // An entry due at 10 is removed once now reaches 10.
                if (now >= value.duetime)
                {
                    _list.RemoveAt(i);
                }
                else
                {
                    // The remaining scales are folded with TimeScale.Min, starting from
                    // TimeScale.one.
                    _scale = TimeScale.Min(_scale, value.scale);
                }
            }
        }
        public TimeScale GetScale(double now, long frame)
        {
            // Like Add, Pop and Clear, this path takes _root while it reads and mutates the list.
            lock (_root)
            {
                cache(now, frame);
                return _scale;
            }
        }
        readonly object _root = new object();
        public void Pop()
        {
            lock (_root)
            {
                if (_list.Count > 0)
                {
                    // Removes the most recently added entry, whether or not it has expired.
                    _list.RemoveAt(_list.Count - 1);
                }
            }
        }
        public TimeScaleList() { }

        void do_dispose()
        {
            lock (_root)
            {
                if (!_disposed)
                {
                    _disposed = true;
                    if (_list != null)
                    {
                        ListPool<TimeScaleData>.Release(_list);
                        _list = null;
                    }
                }
            }
        }
        ~TimeScaleList()
        {
            do_dispose();
        }
        public void Dispose()
        {
            do_dispose();
            GC.SuppressFinalize(this);
        }
    }
}
