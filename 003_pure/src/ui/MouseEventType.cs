/*
 * Names the mouse event kinds: press, release and click.
 */
using pure.lua;
using pure.utils.events;

namespace pure.ui {
    [LuaNameSpace]
    public enum MouseEventType {
        Press,
        Release,
        Click
    }
}
