/*
 * Coordinates drag-and-drop between UI elements. An enabled DragSystem_Dll publishes itself as a
 * static instance and keeps the set of registered drop targets. On each pointer move it raycasts
 * to find the one target, if any, that accepts the drag. Dropable_Dll registers itself with a
 * system through SetWorker and turns each notification into an event carrying its object name, the
 * shared DragData and a DropStatus. ProcessDrag tracks the hovered target in
 * DragData.currentDropper, and HandleDragEnd sets the final status and notifies an accepting
 * target with Dropped.
 */
using System.Collections.Generic;
using pure.utils;
using pure.utils.events;
using UnityEngine;
using UnityEngine.EventSystems;
using pure.utils.memory;

namespace pure.ui {
    public abstract class DragSystem_Dll : UIBehaviour {
        /// <summary>
        /// Assigned in OnEnable, so it refers to the most recently enabled system; Draggable_Dll
        /// reads it when a drag begins.
        /// </summary>
        public static DragSystem_Dll instacne { get; private set; }

        /// <summary>
        /// Parent that dragged elements are moved under for the duration of a drag, exposed through
        /// layer.
        /// </summary>
        [SerializeField] private RectTransform _layer;

        /// <summary>
        /// Used for the pointer raycasts; if left unset, it is looked up among the parents on
        /// enable.
        /// </summary>
        [SerializeField] private EventSystem             _eventSystem;
        public                   RectTransform           layer { get { return _layer; } }

        public SimpleEvent<DragStatus> eventHandler { get { return _events; } }

        protected override void OnEnable() {
            base.OnEnable();
            instacne = this;
            if (!_eventSystem) {
                _eventSystem = this.GetComponentInParent<EventSystem>();
            }
        }

        private readonly SimpleEvent<DragStatus> _events = new SimpleEvent<DragStatus>();

        /// <summary>
        /// Only hits whose gameObject belongs to one of these registered targets can become drop
        /// targets.
        /// </summary>
        private HashSet<IUIDropable> _droplist = new HashSet<IUIDropable>();

        public void AddDrop(IUIDropable drop) {
            if (!_droplist.Contains(drop)) {
                _droplist.Add(drop);
            }
        }

        public void RemoveDrop(IUIDropable drop) {
            _droplist.Remove(drop);
        }

        /// <summary>
        /// Called on every drag move. It tints drag.graphic with valideColor or invalidColor
        /// depending on whether an accepting target is under the pointer, then notifies targets
        /// only when the hovered one changes.
        /// </summary>
        public void ProcessDrag(PointerEventData pointer, Draggable_Dll drag, DragData data) {
            var dropable = find_target_under_touch(pointer, drag, data);

            var valid = dropable != null;
            if (drag.graphic) {
                drag.graphic.color = valid ? drag.valideColor : drag.invalidColor;
            }

            var currentDropable = data.currentDropper;

            // Moving from target A to B sends DropOut to A and DropEnter to B. Moving from A to
            // empty space sends only DropOut. Further moves over the same target send nothing. A
            // target that refuses the drag counts as empty space, because the search returns null
            // for it.
            if (currentDropable != dropable) {
                if (currentDropable != null) {
                    currentDropable.ProcessDrag(data, DropStatus.DropOut);
                }
                if (dropable != null) {
                    dropable.ProcessDrag(data, DropStatus.DropEnter);
                }

                data.currentDropper = dropable;
            }

        }

        /// <summary>
        /// The target is searched again at the release point rather than read from currentDropper.
        /// The status is set before Dropped is sent, so the target already sees Success.
        /// </summary>
        public void HandleDragEnd(PointerEventData pointer, Draggable_Dll drag, DragData data) {
            var     dropable = find_target_under_touch(pointer, drag, data);
            if (dropable != null) {
                data.status = DragStatus.Success;
                dropable.ProcessDrag(data, DropStatus.Dropped);
            } else {
                data.status = DragStatus.Fail;
            }
        }

        /// <summary>
        /// Takes the first raycast hit that is active and is not the dragged object itself; the
        /// dragged element sits under the pointer and would otherwise always be the hit. Only that
        /// single hit is checked. If it is not a registered target, or the target refuses, the
        /// result is null even when another target lies beneath it.
        /// </summary>
        private IUIDropable find_target_under_touch(PointerEventData pointer, Draggable_Dll drag, DragData data) {
            // The result list is only used inside this using block.
            using (var handle = new RecycleListVO<RaycastResult>()) {
                var result = handle.list;
                _eventSystem.RaycastAll(pointer, result);

                var     current       = drag.gameObject;
                GameObject target = null;
                for (int i = 0; i < result.Count; i++) {
                    var     hit     = result[i];
                    var hitObject = hit.gameObject;

                    if (hitObject && hitObject.activeSelf && hitObject != current) {
                        target = hitObject;
                        break;
                    }
                }

                if (target) {
                    foreach (var dropable in _droplist) {
                        if (dropable.gameObject == target) {
                            // The first registered target owning the hit decides, and its
                            // CanDropTo turns a refusal into null.
                            return dropable.CanDropTo(data) ? dropable : null;
                        }
                    }
                }

                return null;
            }
        }

    }

    /// <summary>
    /// Drop target that forwards each system notification to its listeners as its own name, the
    /// drag data and the status.
    /// </summary>
    public abstract class Dropable_Dll : UIBehaviour, IUIDropable, IEventDispatcher<string, DragData, DropStatus>, IEventInvoker, ILuaEvent, IUIElement {
        private SimpleEvent<string, DragData, DropStatus> _events = new SimpleEvent<string, DragData, DropStatus>();

        private DragSystem_Dll             _system;
        /// <summary>
        /// Acceptance test supplied with SetWorker and consulted by CanDropTo.
        /// </summary>
        private System.Predicate<DragData> _predict;

        public object data { get; set; }

        public void RemoveAllListeners() {
            _events.RemoveAllListeners();
        }

        public void AddListener(System.Action<string, DragData, DropStatus> action) {
            _events.AddListener(action);
        }

        public void RemoveListener(System.Action<string, DragData, DropStatus> action) {
            _events.RemoveListener(action);
        }

        public void AddListener(XLua.LuaFunction call) {
            _events.AddListener(call.Cast<System.Action<string, DragData, DropStatus>>());
        }

        public void RemoveListener(XLua.LuaFunction call) {
            _events.RemoveListener(call.Cast<System.Action<string, DragData, DropStatus>>());
        }
        /// <summary>
        /// Unregistering here keeps the system's target set from holding a destroyed object.
        /// </summary>
        protected override void OnDestroy() {
            RemoveAllListeners();
            if (_system) {
                _system.RemoveDrop(this);
            }
            base.OnDestroy();
        }

        void IUIDropable.ProcessDrag(DragData d, DropStatus st) {
            _events.Invoke(this.name, d, st);
        }

        /// <summary>
        /// Moves the registration from the old system to the new one; passing null just
        /// unregisters. The predicate is replaced only when the system changes, so a repeat call
        /// with the same system keeps the earlier predicate.
        /// </summary>
        void IUIDropable.SetWorker(DragSystem_Dll val, System.Predicate<DragData> predict) {
            if (_system != val) {
                if (_system) {
                    _system.RemoveDrop(this);
                }

                _system = val;

                if (_system) {
                    _system.AddDrop(this);
                }

                _predict = predict;
            }
        }

        /// <summary>
        /// Refuses every drag while no system or no predicate is set.
        /// </summary>
        bool IUIDropable.CanDropTo(DragData d) {
            return _system && _predict != null && _predict.Invoke(d);
        }

        GameObject IUIDropable.gameObject { get { return base.gameObject; } }

        string IUIElement.name { get { return base.name; } }

        Transform IUIElement.transform { get { return base.transform; } }
    }
}
