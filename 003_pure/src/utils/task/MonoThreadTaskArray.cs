/*
 * A pool of worker threads in which each worker owns its own pending list, and AddTask spreads
 * tasks across the workers round-robin. Work creates the workers. Each one polls every 5 ms, moves
 * everything queued since its last pass from a lock-guarded shared list into a private list, then
 * calls each task outside the lock. Stop, reached through the component's OnDestroy, sets a flag
 * that ends the loops, and workers also stop once the owning component is destroyed.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using pure.database;
using UnityEngine;

namespace pure.utils.task
{
    internal class MonoThreadTaskArray : MonoThreadPool
    {
        private readonly StringBuilder _sb = new StringBuilder();
        class task_worker
        {
            private Thread _thread;
            internal readonly int id;
            private MonoThreadTaskArray _me;
            private readonly int _sleep;
            internal task_worker(int idx, int sleep, MonoThreadTaskArray m)
            {
                id = idx;
                _sleep = sleep;
                _me = m;
            }
            internal void Start()
            {
                if (_thread == null || !_thread.IsAlive)
                {
                    _thread = new Thread(update)
                    {
                        Name = string.Format("_background_thread_{0}__", id),
                        IsBackground = true
                    };
                    _thread.Start();
                }
            }
            internal int Size()
            {
                lock (_root)
                {
                    // Counts both queued tasks and the batch being run, which is cleared only
                    // after the whole batch finishes.
                    return _safeList.Count + _sharedList.Count;
                }
            }
            void update()
            {
                var watch = new Stopwatch();
                watch.Start();
                long time = 0;
                // The Unity bool check ends the loop once the owning component has been destroyed,
                // as well as on the explicit stop flag.
                while (_me && !_me._stoped)
                {
                    if (this._sleep > 0)
                    {
                        var now = watch.ElapsedMilliseconds;
                        if (now - time < _sleep)
                        {
                            Thread.Sleep(1);
                            continue;
                        }
                        time = now;
                    }
                    lock(_root)
                    {
                        // Taking the whole shared list in one locked step lets producers keep
                        // adding while this batch runs without the lock held.
                        _safeList.AddRange(_sharedList);
                        _sharedList.Clear();
                    }
                    for (int i = 0; i < _safeList.Count; ++i)
                    {
                        // On stop, the rest of the batch is skipped and then cleared, so those
                        // tasks never run.
                        if (!_me || _me._stoped)
                        {
                            break;
                        }
                        _safeList[i].Call();
                    }
                    _safeList.Clear();
                }
                _thread = null;
            }
            private SimpleList<IThreadTask> _sharedList = new SimpleList<IThreadTask>();
            SimpleList<IThreadTask> _safeList = new SimpleList<IThreadTask>();
            readonly object _root = new object();
            internal void Add(IThreadTask runner)
            {
                lock(_root)
                {
                    _sharedList.Add(runner);
                }
            }
        }
        task_worker[] _workers;
        
        /// <summary>
        /// Static, so the round-robin counter is shared by every instance of this pool.
        /// </summary>
        static int task_idx;
        int _cnt_threads;
        bool _stoped;
        
        internal override int countTasks
        {
            get
            {
                if (_workers == null)
                {
                    return 0;
                }
                int t = 0;
                foreach ( var item in _workers)
                {
                    t += item.Size();
                }
                return t;
            }
        }
        internal override void AddTask(IThreadTask t)
        {
            // Before Work has created the workers, the task is dropped.
            if (_workers != null)
            {
                // With 4 threads, successive counter values 1, 2, 3, 4, 5 pick workers 1, 2, 3, 0,
                // 1.
                var idx = Interlocked.Increment(ref task_idx) % _cnt_threads;
                _workers[idx].Add(t);
            }
        }
        internal override string GetStatus()
        {
            _sb.Clear();
            _sb.AppendFormat("total : {0} \r\n", countTasks.ToString());
            foreach (var item in _workers)
            {
                _sb.AppendFormat("thread [{0}], {1} \r\n", item.id, item.Size());
            }
            return _sb.ToString();
        }
        internal override void Work(int cnt)
        {
            _cnt_threads = cnt;
            _workers = new task_worker[cnt];
            for (int i = 0; i < cnt; ++i)
            {
                // Each worker's index becomes its thread-name suffix and the id shown by
                // GetStatus.
                var runner = new task_worker(i, 5, this);
                _workers[i] = runner;
                runner.Start();
            }
        }
        protected override void Stop()
        {
            _stoped = true;
        }
    }
}
