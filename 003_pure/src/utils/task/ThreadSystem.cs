using System;
using System.Threading;

namespace pure.utils.task
{
    /// <summary>
    /// Runs work off the main thread. Run takes a pooled thread; RunClean a thread of its own, for
    /// work that blocks for long. The main thread is the one that first touches this class.
    /// </summary>
    public static partial class ThreadSystem
    {
        static readonly int s_mainThread = Thread.CurrentThread.ManagedThreadId;

        /// <summary>
        /// Cleared when the thread pool component is destroyed, so running work can see that its
        /// owner has gone.
        /// </summary>
        public static bool isRunning { get; set; } = true;

        public static bool isMainThread => Thread.CurrentThread.ManagedThreadId == s_mainThread;

        public static void Run(Action action)
        {
            ThreadPool.QueueUserWorkItem(_ => guard(action));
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
