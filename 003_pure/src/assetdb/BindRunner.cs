/*
 * Queues actions in one static list shared by every runner, each tagged with BindMethod flags, and
 * runs those whose flags overlap a runner's method. Bind runs them inline; BindAsync hands them to
 * ThreadSystem and polls until all report done. Both then purge finished entries, and once the
 * list is empty it becomes null, so later passes finish immediately.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using pure.utils.task;

namespace pure.assetdb {
    public class BindRunner {
        /// <summary>
        /// Shared by all runners; purge sets it to null when no entries remain.
        /// </summary>
        private static List<Binder> bindes = new List<Binder>();
        public static Action machineBind;
        public static Action treeBind;
        public static Action propertyBind;
        public static Action luaBind;
        public BindMethod method;
        public bool isDone {get;private set;}

        private class Binder {
            internal bool  isDone   {get;private set;}
            internal BindMethod method {get;}
            private Action _action;
            internal Binder(BindMethod m, Action a) {
                method = m;
                _action = a;
            }
            internal void Run() {
                if (_action!=null) {
                    _action();
                    // Cleared so a repeated Run cannot invoke the action again, yet still marks
                    // done.
                    _action = null;
                }
                isDone = true;
            }
        }

        public static void Add(BindMethod method, Action act) {
            bindes.Add(new Binder(method,act));
        }

        public BindRunner(BindMethod m) {
            method = m;
        }

        private static void purge() {
            var i = bindes.Count;
            // Walks backwards so RemoveAt never shifts an index not yet visited.
            while (--i >= 0) {
                if (bindes[i].isDone) {
                    bindes.RemoveAt(i);
                }
            }
            if (bindes.Count == 0) {
                bindes = null;
            }
        }
        

        public void Bind() {
            if (bindes == null) {
                isDone = true;
                return;
            }
            for (var i = 0; i < bindes.Count; i++) {
                var task = bindes[i];
                // Runs when any flag overlaps, e.g. runner flags 5 (1|4) and task flags 4 gives 5
                // & 4 = 4, so it runs.
                if ((task.method & method) != 0) {
                    task.Run();
                }
            }
            purge();
            isDone = true;
        }

        public IEnumerator BindAsync() {
            if (bindes == null) {
                isDone = true;
                yield break;
            }
            // Snapshot of matching entries, polled below until each isDone is true.
            var tasks = new List<Binder>();
            for (var i = 0; i < bindes.Count; i++) {
                var task = bindes[i];
                if ((task.method & method) != 0) {
                    tasks.Add(task);
                }
            }
            for (var i = 0; i < tasks.Count; i++) {
                ThreadSystem.Run(tasks[i].Run);
            }
            while (true) {
                var done = true;
                for (int i = 0, max = tasks.Count; i < max; i++) {
                    if (!tasks[i].isDone) {
                        done = false;
                    }
                }
                if (done) {
                    break;
                }
                // Yields null so the enumerator's caller resumes the check on its next step.
                yield return null;
            }
            purge();
            isDone = true;
        }
    }
}
