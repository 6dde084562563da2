/*
 * Describes a draggable element that dispatches events carrying drag data. StopDrag ends the
 * current drag.
 */
using pure.utils.events;

namespace pure.ui {
    public interface IUIDragable:IEventDispatcher<string, DragData>, ILuaEvent {
        void StopDrag();
    }
}
