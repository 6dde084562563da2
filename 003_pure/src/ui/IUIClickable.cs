/*
 * Describes a clickable element that dispatches events. ManualInvoke triggers the element from
 * code.
 */
using pure.utils.events;

namespace pure.ui {
    public interface IUIClickable:IEventDispatcher<string>, ILuaEvent {
        void ManualInvoke();
    }
}
