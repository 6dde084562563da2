/*
 * A polled coroutine scheduler. StartCoroutine steps an IEnumerator once immediately and, if it
 * has not finished, keeps it in a static list that each Update call advances by one MoveNext. A
 * task ends when its enumerator finishes or throws, when Cancel or StopCoroutine with its LifeMode
 * marks it done, or when it was started with a live owner that has since been destroyed. Update
 * also drains callbacks that any thread queued through BackMainThread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using pure.utils.memory;
using UnityEngine;

namespace pure.utils.task
{
    public class CoroutineTask
    {
        UnityEngine.Object _owner;
        /// <summary>
        /// Set from the owner's Unity bool conversion at start, so a null or already-destroyed
        /// owner turns the owner check off for good.
        /// </summary>
        bool _requireOwner;
        IEnumerator _process;
        LifeMode _life;
        bool _done = false;
        private bool isInvalid()
        {
            return _requireOwner && !_owner;
        }
        void update()
        {
            if (_done)
            {
                return;
            }
            if (isInvalid())
            {
                _done = true;
                return;
            }
            try
            {
                // Current is never read, so every yield, whatever its value, pauses the task until
                // the next Update.
                if (_process != null && !_process.MoveNext())
                {
                    _process = null;
                    _done = true;
                    return;
                }
            }
            catch
            {
                // Marked done before rethrowing so the following RemoveAll pass drops the failed
                // task.
                _done = true;
                throw;
            }
        }
        public void Cancel()
        {
            _done = true;
        }
        static bool updating;
        static bool delete_predict(CoroutineTask t) { return t._done; }
        public static void Update()
        {
            update_task();
            call_back_main();
        }
        static void update_task()
        {
            updating = true;
            // The first pass drops tasks cancelled since the last Update so they are not stepped
            // again; the second drops those that finished during this pass.
            s_tasks.RemoveAll(delete_predict);
            for (int i = 0; i < s_tasks.Count; ++i)
            {
                s_tasks[i].update();
            }
            s_tasks.RemoveAll(delete_predict);
            updating = false;
        }
        readonly static List<CoroutineTask> s_tasks = new List<CoroutineTask>();
        readonly static object main_thread_lock = new object();
        public static void StopCoroutine(LifeMode life)
        {
            for (int i = 0; i < s_tasks.Count; ++i)
            {
                if (s_tasks[i]._life == life)
                {
                    s_tasks[i]._done = true;
                }
            }
            // While update_task is looping, removing entries would shift indices under the loop,
            // so done tasks are left for its closing RemoveAll.
            if (!updating)
            {
                s_tasks.RemoveAll(delete_predict);
            }
        }
        public static CoroutineTask StartCoroutine(IEnumerator run)
        {
            return StartCoroutine(null, run, LifeMode.LongLife);
        }
        public static CoroutineTask StartCoroutine(UnityEngine.Object owner, IEnumerator run)
        {
            return StartCoroutine(owner, run, LifeMode.LongLife);
        }
        public static CoroutineTask StartCoroutine(IEnumerator run, LifeMode mode)
        {
            return StartCoroutine(null, run, mode);
        }
        public static CoroutineTask StartCoroutine(UnityEngine.Object owner, IEnumerator run, LifeMode mode)
        {
            var t = new CoroutineTask
            {
                _process = run
                , _owner = owner
                , _requireOwner = owner
                , _life = mode
            };
            // The first step runs synchronously; a coroutine that completes in it is never stored,
            // and the caller gets null.
            t.update();
            if (t._done)
            {
                return null;
            }
            s_tasks.Add(t);
            return t;
        }
        public static IEnumerator Delay(float duration)
        {
            // Unscaled time keeps the delay running while Time.timeScale is zero.
            float t = Time.unscaledTime;
            while (Time.unscaledTime - t < duration)
            {
                yield return null;
            }
        }
        static Action s_main_cb;
        public static void BackMainThread(Action a)
        {
            lock (main_thread_lock)
            {
                s_main_cb += a;
            }
        }
        static void call_back_main()
        {
            Action a;
            lock (main_thread_lock)
            {
                // The queued delegates are taken and cleared under the lock but invoked outside
                // it, so other threads are not blocked while callbacks run; a callback queued
                // during this call runs on the next Update.
                a = s_main_cb;
                s_main_cb = null;
            }
            if (a != null)
            {
                a.Invoke();
            }
        }
    }
}
