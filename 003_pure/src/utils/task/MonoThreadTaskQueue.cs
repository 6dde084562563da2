/*
 * A pool of worker threads sharing one queue. AddTask enqueues under _locker and signals an
 * AutoResetEvent; each worker dequeues one task at a time, runs it outside the lock, and waits on
 * the event only when it found the queue empty. Workers start as soon as Work constructs them. The
 * running and task fields expose each worker's current job to countTasks and GetStatus.
 */
using pure.utils.debug;
using System.Collections.Generic;
using System.Threading;
using System.Text;

namespace pure.utils.task
{
    internal class MonoThreadTaskQueue : MonoThreadPool
    {
       
        readonly StringBuilder _sb = new StringBuilder();
        class task_worker
        {
            MonoThreadTaskQueue _queue;
            internal readonly int id;
            internal bool running;
            internal IThreadTask task;
            private Thread _thread;
            internal task_worker(MonoThreadTaskQueue b, int idx)
            {
                id = idx;
                _queue = b;
                _thread = new Thread(run)
                {
                    Name = string.Format("_background_thread_{0}__", id),
                    IsBackground = true
                };
                _thread.Start();
            }
            private void run()
            {
                // Keeps going until the stop flag is set or the owning component is destroyed.
                while (_queue && !_queue._stoped)
                {
                    task = null;
                    lock (_queue._locker)
                    {
                        if(_queue._queue.Count>0)
                        {
                            task = _queue._queue.Dequeue();
                        }
                    }
                    if (task != null)
                    {
                        running = true;
                        task.Call();
                        running = false;
                    }
                    else
                    {
                        // One Set per AddTask is enough even when several tasks arrive at once,
                        // because a woken worker keeps dequeuing until it sees the queue empty
                        // before waiting again.
                        _queue._condition.WaitOne();
                    }
                }
                _queue._condition.Set();
                _thread = null;
            }
        }
        private object _locker = new object();
        /// <summary>
        /// Auto-reset: one Set releases one waiting worker, or stays signaled until the next worker
        /// waits.
        /// </summary>
        private readonly AutoResetEvent _condition = new AutoResetEvent(false);
        private readonly Queue<IThreadTask> _queue = new Queue<IThreadTask>();
        List<task_worker> _workers = new List<task_worker>();
        private bool _stoped;
        internal override int countTasks
        {
            get
            {
                // Pending tasks plus one for each worker currently inside Call.
                int n = _queue.Count;
                foreach (var item in _workers)
                {
                    if (item.running)
                    {
                        ++n;
                    }
                }
                return n;
            }
        }
        protected override void Stop()
        {
            lock (_locker)
            {
                _stoped = true;
            }
            // Set wakes one waiting worker; each worker sets the event again as it exits, so the
            // others wake in turn.
            _condition.Set();
        }
        internal override void AddTask(IThreadTask t)
        {
            lock (_locker)
            {
                _queue.Enqueue(t);
            }
            _condition.Set();
        }
        internal override string GetStatus()
        {
            _sb.Clear();
            _sb.AppendFormat( "total : {0} \r\n", countTasks.ToString());
            foreach ( var item in _workers)
            {
                // Prints the task each worker is holding, or nothing when it is idle.
                _sb.AppendFormat("thread [{0}], {1} \r\n", item.id, item.task);
            }
            return _sb.ToString();
        }
        internal override void Work(int cnt)
        {
            for (int i = 0; i < cnt; ++i)
            {
                _workers.Add(new task_worker(this, i));
            }
        }
    }
}
