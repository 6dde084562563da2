using System;
using System.Threading;
using pure.utils.memory;

namespace pure.utils.task
{
    /// <summary>
    /// Runs work off the main thread. Run hands it to the workers of a MonoThreadPool component on
    /// the long-lived object, made on first use (and again once destroyed); RunClean gives it a
    /// thread of its own, for work that blocks for long. The main thread is the one that first
    /// touches this class.
    /// </summary>
    public static partial class ThreadSystem
    {
        static readonly int s_mainThread = Thread.CurrentThread.ManagedThreadId;
        static readonly ThreadPoolType s_poolType = ThreadPoolType.Queue;
        static readonly object s_locker = new object();
        static MonoThreadPool s_pool;

        /// <summary>
        /// Cleared when the thread pool component is destroyed, so running work can see that its
        /// owner has gone; set again when Run makes a new one.
        /// </summary>
        public static bool isRunning { get; set; } = true;

        public static bool isMainThread => Thread.CurrentThread.ManagedThreadId == s_mainThread;

        public static void Run(Action action)
        {
            pool().AddTask(new task(action));
        }

        static MonoThreadPool pool()
        {
            lock (s_locker)
            {
                if (!s_pool)
                {
                    var go = GameObjectUtils.longLiveObject;
                    s_pool = s_poolType == ThreadPoolType.Array
                        ? (MonoThreadPool)go.AddComponent<MonoThreadTaskArray>()
                        : go.AddComponent<MonoThreadTaskQueue>();
                    s_pool.Work(Environment.ProcessorCount);
                    isRunning = true;
                }
                return s_pool;
            }
        }

        class task : IThreadTask
        {
            readonly Action _action;
            internal task(Action a) { _action = a; }
            public void Call() => guard(_action);
        }

        public static void RunClean(Action action)
        {
            var t = new Thread(() => guard(action)) { IsBackground = true };
            t.Start();
        }

        static void guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                debug.GlobalLogger.Error(e);
            }
        }
    }

    /// <summary>
    /// Logs how long the using block it guards took.
    /// </summary>
    public struct TimeWatcher : IDisposable
    {
        readonly string _name;
        readonly System.Diagnostics.Stopwatch _watch;

        public TimeWatcher(string name)
        {
            _name = name;
            _watch = System.Diagnostics.Stopwatch.StartNew();
        }

        public void Dispose()
        {
            if (_watch == null) return;
            _watch.Stop();
            debug.GlobalLogger.Log(string.Format("{0} cost:{1}ms", _name, _watch.ElapsedMilliseconds));
        }
    }
}
