/*
 * Runs one callback repeatedly on a named background thread, at most once every _sleep
 * milliseconds, until Dispose or the finalizer sets the stop flag. Between calls the thread polls
 * with 1 ms sleeps instead of blocking for the whole interval.
 */
using pure.utils.debug;
using System;
using System.Diagnostics;
using System.Threading;

namespace pure.utils.task
{
    public class LoopThread
    {
        readonly int _sleep;
        readonly string _name;
        long _time;
        bool _stoped;
        Action _call;
        Thread _thread;
        internal LoopThread(string name, int sleep, Action call)
        {
            _sleep = sleep;
            _name = name;
            _call = call;
        }
        internal void Start()
        {
            if (_thread == null || !_thread.IsAlive)
            {
                _thread = new Thread(exec)
                {
                    Name = _name,
                    IsBackground = true
                };
                _thread.Start();
            }
        }

        private void exec()
        {
            // The callback moves into a local and the field is cleared, so the instance no longer
            // references it once the loop starts.
            Action cb = _call;
            _call = null;
            var watch = new Stopwatch();
            watch.Start();
            while (!_stoped)
            {
                var now = watch.ElapsedMilliseconds;
                // _time starts at 0, so with _sleep 16 the first call comes about 16 ms after the
                // thread starts, then roughly every 16 ms.
                if (now - _time < _sleep)
                {
                    Thread.Sleep(1);
                    continue;
                }
                _time = now;
                try
                {
                    cb();
                }
                catch (Exception e)
                {
                    // Exceptions are logged, and the loop keeps running.
                    GlobalLogger.Error(e);
                }
            }
            _thread = null;
        }
        bool _disposed;
        void do_dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                _stoped = true;
                _thread = null;
            }
        }
        ~LoopThread()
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
