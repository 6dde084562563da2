/*
 * An update list of tickers that calls Tick on each entry with the current time, optionally
 * throttled to a fixed interval.
 */
using System.Collections.Generic;

namespace pure.ticker
{
    public class TickerHeap : pure.ticker.UpdateList<pure.ticker.ITicker, double>
    {
        private readonly float _interval;

        public bool pause { get; set; } = false;

        public TickerHeap()
        {
            _interval = 0;
        }

        public TickerHeap(float interval)
        {
            _interval = interval;
        }

        private double _lastTime = -1;

        protected override void OnExecute(IList<pure.ticker.ITicker> queue, double now)
        {
            // With an interval, a pass waits until at least one whole interval has passed, then
            // snaps the time to the interval grid. For example, interval 0.05, last 1.00 and now
            // 1.12 give multFrame 2, so the pass ticks with 1.10.
            if (_interval > 0)
            {
                if (_lastTime < 0)
                    _lastTime = now;

                var multFrame = (int)((now - _lastTime) / _interval);
                if (multFrame < 1)
                    return;

                now = _lastTime + _interval * multFrame;

                _lastTime = now;
            }

            int q;
            // The count is read once, so tickers added during this pass first run on the next one.
            // Pause, Dispose or Clear end the loop early, and null slots left by removals are
            // skipped.
            var count = queue.Count;
            for (q = 0; q < count; q++)
            {
                if (pause || disposed || clearing)
                    break;

                if (queue[q] != null)
                {
                    queue[q].Tick(now);
                }
            }
        }
    }
}
