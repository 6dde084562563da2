/*
 * Holds string callbacks, added from Lua functions or C# delegates, in a SimpleEvent. It raises
 * them with this GameObject's name. It also holds a UnityEvent set up in the Inspector. Execute
 * raises both, while ManualInvoke raises only the string callbacks. The string listeners are
 * cleared when the object is destroyed.
 */
using UnityEngine;
using pure.ui;
using pure.utils.events;
using UnityEngine.UI;
using UnityEngine.Events;
using XLua;


namespace dorlabex.UI
{
    // 通过lua 来代替onclick, 和 UnityEvent
    [LuaCallCSharp]
    public class EventGroup : MonoBehaviour, ILuaEvent, IUIClickable
    {
        public UnityEvent _unityEvents;

        SimpleEvent<string> _events = new SimpleEvent<string>();

        #region ILuaEvent
        public void Execute()
        {
            // The argument each listener receives is the GameObject's name.
            _events.Invoke(name);

            // Runs after the string listeners; it throws if _unityEvents is null.
            _unityEvents.Invoke();
        }

        public void RemoveAllListeners()
        {
            _events.RemoveAllListeners();
        }

        public void AddListener(LuaFunction call)
        {
            _events.AddListener(call.Cast<System.Action<string>>());
        }

        public void RemoveListener(LuaFunction call)
        {
            _events.RemoveListener(call.Cast<System.Action<string>>());
        }
        #endregion

        #region IEvent implement
        public void AddListener(System.Action<string> action)
        {
            _events.AddListener(action);
        }

        public void RemoveListener(System.Action<string> action)
        {
            _events.RemoveListener(action);
        }
        #endregion

        public void ManualInvoke()
        {
            _events.Invoke(name);
        }

        void OnDestroy()
        {
            // Clears only the string listeners, Lua-backed ones included; _unityEvents keeps its
            // listeners.
            RemoveAllListeners();
        }
    }
}
