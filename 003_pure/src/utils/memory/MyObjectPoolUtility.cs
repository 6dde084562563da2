/*
 * Pooled collection helpers. QueuePool gives one static pool of queues per element type. The two
 * structs wrap a pooled list or set that is borrowed on first access and handed back on dispose.
 */
using System.Collections;
using System.Collections.Generic;
using pure.utils.task;
using UnityEngine;


namespace pure.utils.memory
{

    public static class QueuePool<T>
    {

        static readonly ObjectPool<Queue<T>> pool = new ObjectPool<Queue<T>>();

        public static int countAll => pool.countAll;
        public static int countActive => pool.countActive;
        public static int countInactive => pool.countInactive;

        public static Queue<T> Get()
        {
            return pool.Get();
        }



        public static void Release(Queue<T> toRelease)
        {
            // Clearing before release means every queue that Get hands out starts empty.
            toRelease.Clear();
            pool.Release(toRelease);
        }

        public static void Clear()
        {
            pool.Clear();
        }

        /// <summary>
        /// One shared empty array per element type.
        /// </summary>
        public static T[] Nothing = new T[0];

    }

    public struct RecycleListVO<T> : System.IDisposable
    {
        bool _disposed;
        List<T> _list;
        /// <summary>
        /// The pooled list is taken only on first access, so a scope that never reads it borrows
        /// nothing.
        /// </summary>
        public List<T> list => _list ?? (_list = ListPool<T>.Get());

        void System.IDisposable.Dispose()
        {
            // The flag makes a second Dispose do nothing; Dispose is reachable only through
            // IDisposable, for example a using statement.
            if (!_disposed)
            {
                _disposed = true;
                if (_list != null)
                {
                    ListPool<T>.Release(_list);
                    _list = null;
                }
            }
        }
    }
    public struct RecycleSetVO<T> : System.IDisposable
    {
        bool _disposed;
        HashSet<T> _set;
        public HashSet<T> hashSet => _set ?? (_set = HashSetPool<T>.Get());

        void System.IDisposable.Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                if (_set != null)
                {
                    HashSetPool<T>.Release(_set);
                    _set = null;
                }
            }
        }
    }

}
