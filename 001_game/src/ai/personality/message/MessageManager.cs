/*
 * Double-buffered store for messages between entities. Notify methods add messages to a collecting
 * buffer. Tick moves them into the readable buffer and empties the collector, so a message added
 * during one frame becomes visible after the next Tick and stays visible until the Tick after
 * that. Readers merge these with an optional extra list, and the entity manager's clear callback
 * empties both buffers.
 */
using game.manager;
using pure.database;
using System.Collections.Generic;
using UnityEngine;

namespace game.ai.personality.message
{
    public static class MessageManager
    {
        static SimpleList<MessageEvent> collected = new SimpleList<MessageEvent>();
        static SimpleList<MessageEvent> events = new SimpleList<MessageEvent>();

        static MessageManager()
        {
            // Removing the handler before adding it keeps it from being registered twice.
            EntityManager.ClearCallback -= Clear;
            EntityManager.ClearCallback += Clear;
        }

        public static void AddEvent(MessageEvent evt)
        {
            collected.Add(evt);
        }

        /// <summary>
        /// Reads the published messages first, then extra. A null extra is ignored, other message
        /// types are skipped and duplicates are dropped through Contains.
        /// </summary>
        public static void ToList<T>(ICollection<T> to, IList<MessageEvent> extra) where T : MessageEvent
        {
            add_to_collection(to, events);
            add_to_collection(to, extra);
        }

        private static void add_to_collection<T>(ICollection<T> to, IList<MessageEvent> source) where T : MessageEvent
        {
            if (source == null)
                return;
            for (int i = 0; i < source.Count; i++)
            {
                var msg = source[i] as T;
                if (msg == null)
                    continue;
                if (to.Contains(msg))
                    continue;
                to.Add(msg);
            }
        }

        /// <summary>
        /// Returns the first match, searching the published messages before extra; returns null if
        /// neither has one.
        /// </summary>
        public static T SelectOne<T>(IMessageFilter<T> predict, IList<MessageEvent> extra = null) where T : MessageEvent
        {
            if (select_one(predict, events, out var msg))
                return msg;
            if (!select_one(predict, extra, out msg))
                return null;
            return msg;
        }

        static bool select_one<T>(IMessageFilter<T> compare, IList<MessageEvent> source, out T msg) where T : MessageEvent
        {
            msg = null;
            if (source == null)
                return false;
            for (int i = 0; i < source.Count; i++)
            {
                var msg1 = source[i] as T;
                if (msg1 == null)
                    continue;
                if (!compare.Check(msg1))
                    continue;
                msg = msg1;
                return true;
            }
            return false;
        }

        public static void PushAllTo(ICollection<MessageEvent> to)
        {
            for (int i = 0; i < events.Count; i++)
            {
                var event1 = events[i];
                if (to.Contains(event1))
                    continue;
                to.Add(event1);
            }
        }

        /// <summary>
        /// Unlike the ICollection overload, this copies every event without checking for
        /// duplicates.
        /// </summary>
        public static void PushAllTo(SimpleList<MessageEvent> to)
        {
            to.AddRange(events);
        }

        public static void Tick()
        {
            // Anything added after this call waits in collected until the next Tick.
            events.Clear();
            events.AddRange(collected);
            collected.Clear();
        }

        static void Clear()
        {
            collected.Clear();
            events.Clear();
        }
    }
}
