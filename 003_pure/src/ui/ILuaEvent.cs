/*
 * Describes an event invoker that Lua can subscribe to by adding and removing LuaFunction
 * listeners.
 */
using pure.utils.events;
using UnityEngine;
using UnityEngine.UI;
using XLua;
using Debug = UnityEngine.Debug;

namespace pure.ui {
    /// <summary>
    /// 为Lua提供事件注册
    /// </summary>
    public interface ILuaEvent:IEventInvoker {
        void AddListener(LuaFunction call);
        void RemoveListener(LuaFunction call);
    }
}
