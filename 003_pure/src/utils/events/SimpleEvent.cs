/*
 * Wraps a multicast delegate in four classes, for zero to three arguments. Each class keeps a
 * single delegate field that listeners are combined into and invoked in registration order.
 */
using System;

namespace pure.utils.events
{
    public class SimpleEvent
    {
        private Action _actions;

        public void AddListener(Action listener)
        {
            // Removing first makes adding idempotent: a listener already present is not duplicated
            // but moves to the end of the call order. For example, adding A, B, A leaves B then A.
            _actions -= listener;
            _actions += listener;
        }

        public void RemoveListener(Action listener)
        {
            // Removing a listener that was never added changes nothing. When the last listener is
            // removed the field becomes null, so Empty returns true again.
            _actions -= listener;
        }

        public void Invoke()
        {
            // With no listeners this is a no-op. If one listener throws, the listeners after it
            // are not called.
            _actions?.Invoke();
        }

        public void RemoveAllListeners()
        {
            // Dropping the delegate discards every listener at once and makes Empty return true.
            _actions = null;
        }

        public bool Empty()
        {
            return _actions == null;
        }
    }

    /// <summary>
    /// Same pattern as the parameterless class, passing one argument to every listener.
    /// </summary>
    public class SimpleEvent<T0>
    {
        private Action<T0> _actions;

        public void AddListener(Action<T0> listener)
        {
            _actions -= listener;
            _actions += listener;
        }

        public void RemoveListener(Action<T0> listener)
        {
            _actions -= listener;
        }

        public void Invoke(T0 t0)
        {
            _actions?.Invoke(t0);
        }

        public void RemoveAllListeners()
        {
            _actions = null;
        }

        public bool Empty()
        {
            return _actions == null;
        }
    }

    /// <summary>
    /// Same pattern, passing two arguments to every listener.
    /// </summary>
    public class SimpleEvent<T0, T1>
    {
        private Action<T0, T1> _actions;

        public void AddListener(Action<T0, T1> listener)
        {
            _actions -= listener;
            _actions += listener;
        }

        public void RemoveListener(Action<T0, T1> listener)
        {
            _actions -= listener;
        }

        public void Invoke(T0 t0, T1 t1)
        {
            _actions?.Invoke(t0, t1);
        }

        public void RemoveAllListeners()
        {
            _actions = null;
        }

        public bool Empty()
        {
            return _actions == null;
        }
    }

    /// <summary>
    /// Same pattern, passing three arguments to every listener.
    /// </summary>
    public class SimpleEvent<T0, T1, T2>
    {
        private Action<T0, T1, T2> _actions;

        public void AddListener(Action<T0, T1, T2> listener)
        {
            _actions -= listener;
            _actions += listener;
        }

        public void RemoveListener(Action<T0, T1, T2> listener)
        {
            _actions -= listener;
        }

        public void Invoke(T0 t0, T1 t1, T2 t2)
        {
            _actions?.Invoke(t0, t1, t2);
        }

        public void RemoveAllListeners()
        {
            _actions = null;
        }

        public bool Empty()
        {
            return _actions == null;
        }
    }
}
