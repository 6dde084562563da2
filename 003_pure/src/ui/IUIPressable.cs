/*
 * Describes a pressable element whose events carry a bool. ManualInvoke takes that same bool.
 */
using pure.utils.events;

namespace pure.ui {
    public interface IUIPressable:IEventDispatcher<string, bool>, ILuaEvent {
        void ManualInvoke(bool on);
    }
}
