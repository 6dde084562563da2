/*
 * Owns the global update and late heaps. In play mode it also adds a MonoBehaviour to a long-lived
 * object to drive them. Each Unity Update refreshes SystemTime, then runs the update heap with the
 * new time. Each LateUpdate runs the late heap with that same frame's time. Quitting sets
 * SystemTime.applicationQuit.
 */
using pure.utils.memory;
using UnityEngine;

namespace pure.ticker
{
    public static class TickerCenter
    {
        private class ticker : MonoBehaviour
        {
            private void Update() => tick();

            private void LateUpdate() => s_later.Execute(SystemTime.GetTime());

            private void OnApplicationQuit()
            {
                SystemTime.applicationQuit = true;
            }
        }

        private static readonly ticker m_updator;

        static TickerCenter()
        {
            s_update = new TickerHeap();
            s_later = new TickerHeap();

            // Outside play mode no component is added, so nothing ticks the heaps.
            if (Application.isPlaying)
            {
                if (!m_updator)
                {
                    m_updator = GameObjectUtils.longLiveObject.AddComponent<ticker>();
                }
            }
        }

        static readonly TickerHeap s_update;
        static readonly TickerHeap s_later;

        internal static void Add(pure.ticker.ITicker t) => s_update.Add(t);

        internal static void Remove(pure.ticker.ITicker t) => s_update.Remove(t);

        public static void LaterTick(pure.ticker.ITicker t) => s_later.Add(t);

        public static void MoveLater(pure.ticker.ITicker t) => s_later.Remove(t);

        //更新所有timer的时间
        private static void tick()
        {
            SystemTime.Update();
            s_update.Execute(SystemTime.GetTime());
        }
    }
}
