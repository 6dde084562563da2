/*
 * Wraps a monitor step for a using block: the constructor pushes it and Dispose pops it at most
 * once.
 */
using System;

namespace game.entry {
    // 记录
    internal class EntryPrint : IDisposable {
        private object _step;

        internal EntryPrint(object o, string m = null) {
            _step = EntryMonitor.Push(o, m);
        }

        public void Dispose() {
            if(_step != null)
                EntryMonitor.Pop(_step);
            _step = null;
        }
    }
}
