/*
 * Makes a UI element draggable onto targets managed by DragSystem_Dll. When a drag begins, it
 * remembers its parent and anchored position, moves under the system's layer scaled by dragScale,
 * and raises its event with a fresh DragData in Start status. While dragging, it follows the
 * pointer and lets the system track hovered targets. When the drag ends, it restores parent,
 * position, colour and scale, lets the system settle Success or Fail, and raises the event again;
 * disabling mid-drag restores the element and raises Fail. The dragable flag, also reachable
 * through IValueField<bool>, gates begin, move and end handling.
 */
using pure.utils;
using pure.utils.events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace pure.ui {
    public abstract class Draggable_Dll : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IUIElement, IUIDragable, IEventDispatcher<string, DragData>, IEventInvoker, ILuaEvent, IValueField<bool> {
        /// <summary>
        /// Uniform scale applied while on the drag layer; restore resets the scale to one, not to
        /// any earlier value.
        /// </summary>
        public float     dragScale = 1.5f;
        public Graphic   graphic;
        public Color     invalidColor = Color.red;
        public bool      dragable    = false;
        public Color     valideColor  = Color.white;
        /// <summary>
        /// The colour cached here is what restore puts back after the drag tinting.
        /// </summary>
        protected override void Start() {
            base.Start();

            _transfrom   = this.GetComponent<RectTransform>();
            _sourceColor = graphic ? graphic.color : Color.white;
        }

        private SimpleEvent<string, DragData> _event = new SimpleEvent<string, DragData>();

        private RectTransform _prevTransform;

        private RectTransform _transfrom;
        private Vector3       _prevPos;
        private RectTransform _dragCanvas;
        private Vector2       _offset;
        private DragSystem_Dll       _system;

        void IBeginDragHandler.OnBeginDrag(PointerEventData evt) {
            if(!dragable)
                return;
            // The system is looked up on the first drag. If no instance exists yet, _system stays
            // null and the lookup is retried on the next drag.
            if (!_system) {
                _system     = DragSystem_Dll.instacne;
                _dragCanvas = _system ? _system.layer : null;
            }

            if (_system && _dragCanvas) {
                _prevTransform = _transfrom.parent as RectTransform;
                _prevPos       = _transfrom.anchoredPosition;
                // Records where inside the element the pointer grabbed it, so the element does not
                // jump to the pointer; if the conversion fails, the offset falls back to zero.
                if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(_transfrom, evt.position,
                    evt.pressEventCamera, out _offset)) {
                    _offset = Vector2.zero;
                }

                // Listeners receive the Start status before it becomes Dragging and before the
                // element is reparented.
                _dragData = new DragData() {status = DragStatus.Start};
                invoke(_dragData);
                _dragData.status = DragStatus.Dragging;

                // Passing false keeps the local values, so the element's position is corrected by
                // the next OnDrag.
                _transfrom.SetParent(_dragCanvas, false);
                _transfrom.localScale = Vector3.one * dragScale;
            }
        }

        void IDragHandler.OnDrag(PointerEventData evt) {
            if (!dragable)
                return;
            if (_system && _dragCanvas && _transfrom) {
                Vector2 pos;
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_dragCanvas, evt.position,
                    evt.pressEventCamera, out pos)) {
                    // For example, with an offset of (10, 5) and the pointer at (200, 100) in
                    // layer space, anchoredPosition becomes (190, 95).
                    _transfrom.anchoredPosition = pos - _offset;
                    _system.ProcessDrag(evt, this, _dragData);
                }
            }
        }

        void IEndDragHandler.OnEndDrag(PointerEventData evt) {
            // Restoring first resets the colour and parent. HandleDragEnd then writes Success or
            // Fail into the same DragData, which the second event delivers.
            if (_system && dragable) {
                restore();
                if (_dragData!=null) {
                    _system.HandleDragEnd(evt, this, _dragData);
                    invoke(_dragData);
                }

                _dragData = null;
            }
        }

        /// <summary>
        /// Acts only after a drag has begun; clearing _prevTransform makes a second call do
        /// nothing.
        /// </summary>
        private void restore() {
            if (_prevTransform) {
                _transfrom.SetParent(_prevTransform, false);
                _transfrom.anchoredPosition = _prevPos;

                if (graphic) {
                    graphic.color = _sourceColor;
                }
                _transfrom.localScale = Vector3.one;
                _prevTransform        = null;
            }
        }
        /// <summary>
        /// Shared by OnDisable and IUIDragable.StopDrag. It raises Fail only when a drag is in
        /// progress, since _dragData is null otherwise.
        /// </summary>
        private void stop_drag() {
            restore();
            if (_dragData!=null) {
                _dragData.status = DragStatus.Fail;
                invoke(_dragData);
            }

            _dragData = null;
        }
        protected override void OnDisable() {
            stop_drag();
        }

        /// <summary>
        /// Non-null only between a begun drag and its end or stop.
        /// </summary>
        private DragData _dragData;
        private Color    _sourceColor;

        private void invoke(DragData val) {
            _event.Invoke(this.name, val);
        }

        public void AddListener(System.Action<string, DragData> action) {
            _event.AddListener(action);
        }

        public void RemoveListener(System.Action<string, DragData> action) {
            _event.RemoveListener(action);
        }

        public void RemoveAllListeners() {
            _event.RemoveAllListeners();
        }

        public void AddListener(XLua.LuaFunction call) {
            _event.AddListener(call.Cast<System.Action<string, DragData>>());
        }

        public void RemoveListener(XLua.LuaFunction call) {
            _event.RemoveListener(call.Cast<System.Action<string, DragData>>());
        }

        void IUIDragable.StopDrag() {
            stop_drag();
        }


        protected override void OnDestroy() {
            RemoveAllListeners();
            base.OnDestroy();
        }

        string IUIElement.name { get { return this.name; } }

        Transform IUIElement.transform { get { return base.transform; } }

        void IValueField<bool>.SetValue(bool val) {
            dragable = val;
        }

        bool IValueField<bool>.GetValue() {
            return dragable;
        }
    }
}
