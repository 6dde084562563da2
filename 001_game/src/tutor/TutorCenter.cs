/*
 * Keeps a map from tutorial key to the first live TutorRegister and a queue of listeners that is
 * run each time a register is accepted. The static constructor hooks EntityManager.ClearCallback
 * so that all arrow queues are cleared when entities are cleared. Tick forwards the frame to
 * ArrowQueue.UpdateNow.
 */
using System;
using System.Collections.Generic;
using game.manager;
using pure.lua;
using pure.ticker;
using XLua;

namespace game.tutor
{
    [LuaCallCSharp, LuaNameSpace]
    public static class TutorCenter
    {
        static TutorCenter()
        {
            // Removing the handler before adding it keeps it from being subscribed twice.
            EntityManager.ClearCallback -= on_leave_scene;
            EntityManager.ClearCallback += on_leave_scene;
        }

        private static void on_leave_scene()
        {
            ArrowQueue.Clear();
        }

        class EventEntry
        {
            internal object body;
            internal Action<object> method;
        }

        /// <summary>
        /// Two entries are equal when they have the same body reference and equal delegates; the
        /// hash uses the body alone.
        /// </summary>
        class Comparer : IEqualityComparer<EventEntry>
        {
            public bool Equals(EventEntry x, EventEntry y)
            {
                if (ReferenceEquals(x, y)) return true;
                if (x == null || y == null) return false;
                return x.body == y.body && x.method == y.method;
            }

            public int GetHashCode(EventEntry obj)
            {
                return obj.body.GetHashCode();
            }
        }

        class EventQueue : UpdateList<EventEntry, double>
        {
            internal EventQueue()
            {
                equalitor = new Comparer();
            }

            protected override void OnExecute(IList<EventEntry> queue, double now)
            {
                for (int i = 0, max = queue.Count; i < max; i++)
                {
                    // The loop stops when the queue is disposed partway through, and skips empty
                    // slots.
                    if (disposed) break;
                    if (queue[i] != null)
                    {
                        queue[i].method(queue[i].body);
                    }
                }
            }
        }

        [BlackList]
        public static void AddListener(object body, Action<object> method)
        {
            var entry = new EventEntry {body = body, method = method};
            // Adding the same body and method pair a second time has no effect.
            if (!m_events.Contains(entry))
            {
                m_events.Add(entry);
            }
        }

        [LuaNameSpace]
        public static void AddListener(object body, LuaFunction call)
        {
            AddListener(body, call.Cast<Action<object>>());
        }

        [BlackList]
        public static void RemoveListener(object body, Action<object> method)
        {
            var entry = new EventEntry {body = body, method = method};
            // The stored entry equal to the probe is looked up and that instance is removed.
            var e = m_events.Find(entry);
            if (e != null) m_events.Remove(e);
        }

        [LuaNameSpace]
        public static void RemoveListener(object body, LuaFunction call)
        {
            RemoveListener(body, call.Cast<Action<object>>());
        }

        private static void invoke_events()
        {
            // OnExecute ignores the time value, so 0 is passed.
            m_events.Execute(0);
        }

        private static EventQueue m_events = new EventQueue();
        private static Dictionary<string, TutorRegister> m_cache = new Dictionary<string, TutorRegister>();

        [LuaNameSpace]
        public static void Register(string key, TutorRegister comp)
        {
            // The first live register for a key wins; later ones are ignored and fire no event
            // until the held one has been destroyed.
            TutorRegister old;
            if (!m_cache.TryGetValue(key, out old) || old == null)
            {
                m_cache[key] = comp;
                // Listeners run each time a key gets a new register, which includes a replacement
                // for a destroyed one.
                invoke_events();
            }
        }

        [LuaNameSpace]
        public static bool TryGet(string key, out TutorRegister comp)
        {
            // Can return a destroyed register that is still in the map; FocusArrow tests its
            // result with Unity's bool check.
            return m_cache.TryGetValue(key, out comp);
        }

        [BlackList]
        public static void Tick(double now)
        {
            ArrowQueue.UpdateNow(now);
        }
    }
}
