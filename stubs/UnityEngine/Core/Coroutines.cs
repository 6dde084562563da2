// Stand-in for the Unity engine: coroutines and the yield instructions they wait on, and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float m_WaitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntil;
                if (!wait) m_WaitUntil = -1f;
                return wait;
            }
        }
        public override void Reset() { m_WaitUntil = -1f; }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool m_IsDone;
        private Action<AsyncOperation> m_Completed;

        public bool isDone => m_IsDone || (m_IsDone = PollDone());
        /// <summary>
        /// Progress here jumps from 0 to 1 on completion, whereas Unity reports fractional progress
        /// while the operation runs.
        /// </summary>
        public virtual float progress => isDone ? 1f : 0f;
        /// <summary>
        /// Priority is only stored here; in Unity it sets the order in which queued asynchronous
        /// operations run.
        /// </summary>
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value(this);
                else { m_Completed += value; Player.Watch(this); }
            }
            remove => m_Completed -= value;
        }

        // a subclass that finishes on its own says so here
        internal virtual bool PollDone() => false;

        internal void Complete()
        {
            m_IsDone = true;
            FireCompleted();
        }

        // raised by the frame loop once the operation is done
        internal bool TryFire()
        {
            if (!isDone) return false;
            FireCompleted();
            return true;
        }

        private void FireCompleted()
        {
            Action<AsyncOperation> c = m_Completed;
            m_Completed = null;
            if (c == null) return;
            try { c(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();
        private enum Wait { None, NextFrame, Seconds, EndOfFrame, Fixed, Custom, Operation, Routine }

        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal string m_MethodName;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private Wait m_Wait;
        private object m_WaitOn;
        private float m_Until;
        private int m_Frame;
        private bool m_Done;

        private Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            m_Owner = owner;
            m_Root = root;
            m_Stack.Push(root);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            owner.m_Coroutines.Add(c);
            s_Running.Add(c);
            c.Step();
            return c;
        }

        internal void Stop()
        {
            if (m_Done) return;
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
            s_Running.Remove(this);
        }

        private void Finish()
        {
            Stop();
            foreach (Coroutine w in s_Running.ToArray())
            {
                if (w.m_Wait == Wait.Routine && w.m_WaitOn == this) { w.m_Wait = Wait.None; w.Step(); }
            }
        }

        private void Step()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, m_Owner); Finish(); return; }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Finish(); return; }
                    continue;
                }
                object y = top.Current;
                m_Frame = Time.frameCount;
                m_WaitOn = y;
                switch (y)
                {
                    case WaitForSeconds w: m_Wait = Wait.Seconds; m_Until = Time.time + w.m_Seconds; return;
                    case WaitForEndOfFrame _: m_Wait = Wait.EndOfFrame; return;
                    case WaitForFixedUpdate _: m_Wait = Wait.Fixed; return;
                    case CustomYieldInstruction _: m_Wait = Wait.Custom; return;
                    case AsyncOperation _: m_Wait = Wait.Operation; return;
                    case Coroutine c:
                        if (c.m_Done) continue;
                        m_Wait = Wait.Routine;
                        return;
                    case IEnumerator e: m_Stack.Push(e); continue;
                    default: m_Wait = Wait.NextFrame; return;
                }
            }
        }

        private bool Ready(int phase)
        {
            switch (m_Wait)
            {
                case Wait.NextFrame: return phase == 0 && Time.frameCount > m_Frame;
                case Wait.Seconds: return phase == 0 && Time.frameCount > m_Frame && Time.time >= m_Until;
                case Wait.Custom: return phase == 0 && Time.frameCount > m_Frame && !((CustomYieldInstruction)m_WaitOn).keepWaiting;
                case Wait.Operation: return phase == 0 && ((AsyncOperation)m_WaitOn).isDone;
                case Wait.EndOfFrame: return phase == 2;
                case Wait.Fixed: return phase == 1;
                default: return false;
            }
        }

        // phase 0: after Update; 1: after FixedUpdate; 2: end of frame
        internal static void Tick(int phase)
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Done || !c.Ready(phase)) continue;
                if (c.m_Owner.m_Destroyed) { c.Stop(); continue; }
                c.m_Wait = Wait.None;
                c.Step();
            }
        }
    }
}
