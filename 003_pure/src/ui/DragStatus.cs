/*
 * Names the stages of a drag: start, dragging, and then success or failure.
 */
using pure.lua;

namespace pure.ui {
    [LuaNameSpace]
    public enum DragStatus {
        Start,
        Dragging,
        Success,
        Fail
    }
}
