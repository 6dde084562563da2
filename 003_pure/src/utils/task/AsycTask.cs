/*
 * Task wrappers that run a delegate, or a list of other tasks, either inline through Run or
 * through ThreadSystem.Run via RunAsync, and set a complete flag when done. AsycTaskCore holds the
 * shared name, completion flag and optional stopwatch. StartWatch is called before the work and
 * StopWatch after it, and timing is logged only when the task has a non-empty name and
 * printElapseTime is on. AsynTaskQueue runs its children one after another on a single call path
 * and reports progress as the fraction of children whose complete flag is set.
 */
using pure.utils.debug;
using pure.utils.memory;
using System;
using System.Diagnostics;

namespace pure.utils.task
{
    public abstract class AsycTaskCore : IAsyncTask
    {
        public bool printElapseTime { get; set; } = true;
        readonly string _name;
        protected AsycTaskCore(string n)
        {
            _name = n;
        }
        protected AsycTaskCore():this(string.Empty)
        {

        }
        public abstract void RunAsync();
        public abstract void Run();
        public bool complete { get; protected set; }

        /// <summary>
        /// Created only by StartWatch, and only when a name is set and printElapseTime is true;
        /// StopWatch checks the same two conditions before using it.
        /// </summary>
        Stopwatch _watcher;
        protected void StartWatch()
        {
            if (!string.IsNullOrEmpty(_name) && printElapseTime)
            {
                _watcher = new Stopwatch();
                _watcher.Start();
            }
        }
        protected void StopWatch()
        {
            if (!string.IsNullOrEmpty(_name) && printElapseTime)
            {
                _watcher.Stop();
                // Logs the name followed by the elapsed whole milliseconds, e.g. "load cost:42".
                GlobalLogger.Log(string.Format("{0} cost:{1}", _name, _watcher.ElapsedMilliseconds));
            }
        }
    }
    public class AsynTaskQueue : AsycTaskCore
    {
        /// <summary>
        /// Children run in insertion order; the list is also the lock object shared by progress and
        /// execute.
        /// </summary>
        readonly RecycleList<IAsyncTask> _list = new RecycleList<IAsyncTask>();
        public AsynTaskQueue(string name):base(name)
        {
        }
        public AsynTaskQueue() : base(string.Empty)
        {
        }
        public AsynTaskQueue(System.Collections.Generic.IEnumerable<IAsyncTask> set):base(string.Empty)
        {
            _list.AddRange(set);
        }
        public AsynTaskQueue(System.Collections.Generic.IEnumerable<IAsyncTask> set, string name) : base(name)
        {
            _list.AddRange(set);
        }
        public void Add(IAsyncTask a)
        {
            _list.Add(a);
            // Only children passed through Add inherit the queue's printElapseTime; those given to
            // the constructors keep their own setting.
            a.printElapseTime = printElapseTime;
        }
        
        public override void RunAsync()
        {
            StartWatch();
            // StopWatch is called later by run_code, after every child has run, not here.
            ThreadSystem.Run(run_code);
        }
        public override void Run()
        {
            StartWatch();
            execute();
            StopWatch();
        }
        public float progress
        {
            get
            {
                lock (this._list)
                {
                    // complete is tested first, so once execute has disposed the list the getter
                    // returns 1 without touching it; an empty, unfinished queue reports 0.
                    if (complete || this._list.Count == 0)
                    {
                        return complete ? 1f : 0f;
                    }
                    // Counts finished children; e.g. 3 of 4 complete gives 0.75.
                    int n = 0;
                    for (int i = 0; i < this._list.Count; ++i)
                    {
                        if (this._list[i].complete)
                        {
                            n++;
                        }
                    }
                    // The list is read under the same lock that guards its disposal.
                    return n / (float)this._list.Count;
                }
            }
        }
        void execute()
        {
            // Each child's Run is called synchronously in turn, so a child's RunAsync path is not
            // used here and the queue finishes only after the last child returns.
            for (int i = 0; i < this._list.Count; ++i)
            {
                this._list[i].Run();
            }
            // Disposing the list and setting complete happen together under the lock, so progress
            // sees either the live list or complete == true.
            lock (this._list)
            {
                this._list.Dispose();
                complete = true;
            }
        }
        void run_code()
        {
            this.execute();
            StopWatch();
        }
    }
    

    public class AysnTask : AsycTaskCore
    {
        readonly Action _action;
        public AysnTask(Action a,string name):base(name)
        {
            _action = a;
        }
        public AysnTask(Action a) : base(string.Empty)
        {
            _action = a;
        }
        public override void RunAsync()
        {
            StartWatch();
            ThreadSystem.Run(run_code);
        }
        public override void Run()
        {
            StartWatch();
            _action();
            StopWatch();
            // complete is set only after the action returns; if the action throws, the task stays
            // incomplete.
            complete = true;
        }
        void run_code()
        {
            _action.Invoke();
            complete = true;
            StopWatch();
        }
    }
    public class AysnTask<T> : AsycTaskCore
    {
        readonly Action<T> _action;
        readonly T _arg;
        public AysnTask(Action<T> a, T arg, string name) : base(name)
        {
            _action = a;
            _arg = arg;
        }
        public AysnTask(Action<T> a, T arg) : this(a, arg, string.Empty)
        {
        }
        public override void RunAsync()
        {
            StartWatch();
            ThreadSystem.Run(run_code);
        }
        public override void Run()
        {
            StartWatch();
            _action(_arg);
            StopWatch();
            complete = true;
        }
        void run_code()
        {
            _action.Invoke(_arg);
            StopWatch();
            complete = true;
        }
    }
    
}
