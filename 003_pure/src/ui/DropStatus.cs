/*
 * Names the drop target events: the drag enters, the drag leaves, or the item is dropped.
 */
using pure.lua;

namespace pure.ui {
    [LuaNameSpace]
    public enum DropStatus {
        DropEnter,
        DropOut,
        Dropped
    }
}
