/*
 * Declares the drag lifecycle states and the record shared by one drag: the dragged element, its
 * status, its payloads and the drop target it currently hovers.
 */
using UnityEngine;

namespace pure.ui {
    public enum DragStatus {
        Fail = 0,
        Start = 1,
        Dragging,
        Success,
    }

    [pure.lua.LuaNameSpace]
    public class DragData {
        public IUIDragable[]   draggees;
        public IUIDragable     draggee;
        public DragStatus      status;
        public object          data;
        public object          item;
        public IUIDropable     currentDropper;
    }
}
