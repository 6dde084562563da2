/*
 * Drives every registered ITweenUpdatable from the ticker. The static constructor registers one
 * instance with TickerCenter. Each Tick updates the shared frame delta and current time, then
 * calls Update on each queued tween. Add, Remove, Clear and the execute pass all take the same
 * lock, so the list is not changed mid-pass from another thread.
 */
using System.Collections.Generic;
using pure.ticker;
using pure.utils.memory;
using pure.utils.tween;

namespace pure.utils.tween
{
    public class TweenManager : ITicker
    {
        private static readonly object m_root = new object();
        private static readonly Heap m_heap = new Heap();

        /// <summary>
        /// Runs before the first use of any static member, so the first Add also hooks the manager
        /// into the ticker.
        /// </summary>
        static TweenManager()
        {
            TickerCenter.Add(new TweenManager());
        }

        public static void Clear()
        {
            lock (m_root)
            {
                m_heap.Clear();
            }
        }
        
        public static void Add(ITweenUpdatable tween)
        {
            lock (m_root)
            {
                m_heap.Add(tween);
            }
        }

        public static void Remove(ITweenUpdatable tween)
        {
            lock (m_root)
            {
                m_heap.Remove(tween);
            }
        }

        private static double prev;

        internal static float delta { get; private set; }
        internal static double currentTime { get; private set; }

        public void Tick(double time)
        {
            // On the first tick prev is still zero, so delta comes out as zero rather than the
            // whole time since startup; ticks at 10.0 then 10.016 give 0, then 0.016.
            if (prev <= 0) prev = time;
            if (currentTime <= 0) currentTime = time;
            
            delta = (float)(time - prev);

            currentTime = time;
            prev        = time;
            
            lock (m_root)
            {
                m_heap.Execute(time);
            }
        }
        
        private class Heap : UpdateList<ITweenUpdatable, double>
        {
            protected override void OnExecute(IList<ITweenUpdatable> queue, double now)
            {
                // The count is read once before the loop, and the pass stops early once the list
                // is disposed or being cleared.
                for (int i = 0, scount = queue.Count; i < scount; i++)
                {
                    if (disposed || clearing) break;

                    if (queue[i] != null)
                    {
                        queue[i].Update();
                    }
                }
            }
        }
    }
}
