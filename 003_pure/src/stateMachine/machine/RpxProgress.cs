/*
 * Wraps an IEnumerator as a runtime context that advances one step at a time. Start stores the
 * enumerator and sets the status to running. Each MoveNext advances it once and switches to
 * complete when it runs out. When a debug value is set, each step is timed by a watcher labelled
 * with that value.
 */
using System.Collections;
using pure.behavior;
using pure.database.tree;
using pure.utils.task;

namespace pure.stateMachine.machine
{
    public sealed class RpxProgress : RpxContext
    {
        private IEnumerator _progress;

        private object _debug;

        public RpxProgress Start(IEnumerator p)
        {
            _progress = p;
            status = CompStatus.RUNING;
            return this;
        }

        public RpxProgress SetDebug(object val)
        {
            _debug = val;
            return this;
        }

        public BehaviorStatus MoveNext()
        {
            if (_debug != null)
            {
                using var sample = new TimeWatcher(string.Format("update: {0}", _debug));
                move();
            }
            else
            {
                move();
            }

            return status.Get();
        }

        private void move()
        {
            // Steps only while running. A completed context is not stepped again, and a null
            // enumerator keeps the status at running.
            if (status == CompStatus.RUNING && _progress != null && !_progress.MoveNext())
            {
                status = CompStatus.COMPLETE;
            }
        }

        protected override void Clean()
        {
            _progress = null;
        }
    }
}
