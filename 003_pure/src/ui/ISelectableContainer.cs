/*
 * Describes a UI container with a selected index and a length. It dispatches string events and
 * also accepts Lua listeners.
 */
using JetBrains.Annotations;
using pure.utils.events;

namespace pure.ui {
    /// <summary>
    /// 可选择的容器
    /// </summary>
    public interface ISelectableContainer:IUIElement, IUIChangable, IEventDispatcher<string>, ILuaEvent {
        int selectedIndex { get; set; }
        int length { get; }
    }
}
