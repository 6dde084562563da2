/*
 * Describes a drop target. It is given a DragSystem_Dll worker and a predicate on drag data.
 * CanDropTo decides whether the data may land here, and ProcessDrag handles each DropStatus.
 */
using System;
using pure.utils.events;
using UnityEngine;

namespace pure.ui {
    public interface IUIDropable : IEventDispatcher<string, DragData, DropStatus>, ILuaEvent {
        GameObject gameObject { get; }

        void SetWorker(DragSystem_Dll val, Predicate<DragData> predict);

        /// <summary>
        /// 是否可放置
        /// </summary>
        /// <returns></returns>
        bool CanDropTo(DragData data);

        void ProcessDrag(DragData data, DropStatus st);
    }
}
