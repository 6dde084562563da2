/*
 * Turns Unity pointer and submit input on a Selectable into string events for listeners, mostly
 * Lua functions, with the behaviour chosen by the ClickType flags in type. Listeners on _events
 * receive only the object's name. Listeners on _extraEvents also receive a code string, which is
 * either a bare number or a "type:u:v" pointer payload. Pointer down, up and exit set _Pressing
 * and _pressTrigger; Update reads them to detect a long press, and Click and RightClick read them
 * to drop the click that follows one. Update also polls the mouse to produce enter, move and exit
 * events while Draggable.HasActivePersistentFollow is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using mono.ui.elements;
using pure.ui;
using pure.utils.events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XLua;
using Object = UnityEngine.Object;

namespace dorlabex.UI
{
    public class ExtraClickable : Selectable, IPointerClickHandler, IPointerMoveHandler, IValueField<int>, IUIClickable<string>, IUIClickable, IUIElement
    {
        public sealed class Runtime : PClickable_Dll
        { }

        /// <summary>
        /// Bit flags, read with HasFlag throughout. SetValue and GetValue expose them as an int,
        /// and a value of 0 makes OnPointerDown ignore presses.
        /// </summary>
        public ClickType type = ClickType.Click;
        public AudioSource sound;

        /// <summary>
        /// Seconds of scaled Time.time that a press must be held before check_press fires.
        /// </summary>
        public float longPressTime = 1;
        /// <summary>
        /// Maximum gap between two left clicks, measured in scaled time by WaitForSeconds, or
        /// between two right clicks, measured in unscaled time.
        /// </summary>
        public float doubleClickInterval = 0.3f;

        private float _curPointDownTime;

        private bool _Pressing;
        /// <summary>
        /// Set once a long press has fired. It stays set after pointer up, so the click that
        /// follows the release is dropped. Only the next pointer down, OnDisable or OnDestroy
        /// clears it.
        /// </summary>
        private bool _pressTrigger;
		private bool _persistentPointerInside;
		/// <summary>
		/// NaN until the first poll that finds the pointer inside; it is only compared while
		/// _persistentPointerInside is true.
		/// </summary>
		private Vector2 _persistentPointerPosition = new Vector2(float.NaN, float.NaN);

        private float lastClickTime;
        /// <summary>
        /// Negative infinity means no right click is pending, so the next right click can never
        /// count as the second of a pair.
        /// </summary>
        private float lastRightClickTime = Mathf.NegativeInfinity;

        private readonly SimpleEvent<string> _events = new SimpleEvent<string>();
        private readonly SimpleEvent<string, string> _extraEvents = new SimpleEvent<string, string>();

        /// <summary>
        /// Works only with the Press flag. Example: pointer down at 10.0 with longPressTime 1 sends
        /// code 4 on any frame after 11.0 while still held, and marks the press as triggered.
        /// </summary>
        private void check_press()
        {
            if (type.HasFlag(ClickType.Press))
            {
                if (_Pressing && Time.time > _curPointDownTime + longPressTime)
                {
                    _extraEvents?.Invoke(name, 4.ToString());
                    _pressTrigger = true;
                }
            }
        }
    
        private void Update()
        {
            check_press();
			poll_persistent_inventory_pointer();
        }

		/// <summary>
		/// Hit-tests Input.mousePosition against this rect every frame, so listeners still get
		/// enter, move and exit while Draggable.HasActivePersistentFollow is true. If that is
		/// false, or no pointer flag is set, the tracking state is reset so a later poll starts
		/// from outside.
		/// </summary>
		private void poll_persistent_inventory_pointer()
		{
			if (!Draggable.HasActivePersistentFollow || (!type.HasFlag(ClickType.PointerEnter) &&
				!type.HasFlag(ClickType.PointerExit) && !type.HasFlag(ClickType.PointerMove)))
			{
				_persistentPointerInside = false;
				_persistentPointerPosition = new Vector2(float.NaN, float.NaN);
				return;
			}

			RectTransform rect = transform as RectTransform;
			if (rect == null)
			{
				return;
			}

			Canvas canvas = GetComponentInParent<Canvas>();
			// A Screen Space Overlay canvas is hit-tested with a null camera; other render modes
			// use the canvas world camera.
			Camera uiCamera = canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
			Vector2 screenPosition = Input.mousePosition;
			bool inside = RectTransformUtility.RectangleContainsScreenPoint(rect, screenPosition, uiCamera);
			if (!inside)
			{
				// Leaving sends the bare code 16, the same string OnPointerExit sends, and no u:v
				// payload.
				if (_persistentPointerInside && type.HasFlag(ClickType.PointerExit))
				{
					_extraEvents?.Invoke(name, 16.ToString());
				}
				_persistentPointerInside = false;
				return;
			}

			if (!_persistentPointerInside && type.HasFlag(ClickType.PointerEnter))
			{
				_extraEvents?.Invoke(name, pointer_event_payload(ClickType.PointerEnter, null));
			}

			// Move fires on the frame of entry and on every later frame where the mouse has moved
			// while still inside.
			if ((!_persistentPointerInside || screenPosition != _persistentPointerPosition) &&
				type.HasFlag(ClickType.PointerMove))
			{
				_extraEvents?.Invoke(name, pointer_event_payload(ClickType.PointerMove, null));
			}

			_persistentPointerInside = true;
			_persistentPointerPosition = screenPosition;
		}

        /// <summary>
        /// A right click goes to RightClick. Any other button clears the right-click pairing, so a
        /// left click between two right clicks breaks the double. Only the left button goes on to
        /// Click.
        /// </summary>
        public void OnPointerClick(PointerEventData evt)
        {
            if (!IsActive())
                return;

            if (evt.button == PointerEventData.InputButton.Right)
            {
                RightClick(evt);
                return;
            }

            lastRightClickTime = float.NegativeInfinity;

            if (evt.button != PointerEventData.InputButton.Left)
                return;

            Click(evt);
        }

        /// <summary>
        /// Two right clicks no more than doubleClickInterval apart in unscaled time send code 2, on
        /// _extraEvents only. Example with interval 0.3: clicks at 5.0 and 5.25 fire (0.25 ≤ 0.3),
        /// and the reset means a third click at 5.4 starts a new pair.
        /// </summary>
        void RightClick(PointerEventData evt)
        {
            if (!IsInteractable() || _Pressing || _pressTrigger)
                return;

            if (!type.HasFlag(ClickType.DoubleClick) && !type.HasFlag(ClickType.RightDoubleClick))
                return;

            var now = Time.unscaledTime;

            if (now - lastRightClickTime <= doubleClickInterval)
            {
                lastRightClickTime = Mathf.NegativeInfinity;

                // 双击
                _extraEvents?.Invoke(name, 2.ToString());

                return;
            }

            lastRightClickTime = now;
        }

        /// <summary>
        /// Started by the first click in double-click mode. If no second click has cleared
        /// isWaitingForDoubleClick by the end of the wait, it reports a single click, with code 1,
        /// to both event lists.
        /// </summary>
        IEnumerator WaitForDoubleClick(PointerEventData evt)
        {
            yield return new WaitForSeconds(doubleClickInterval);

            if (isWaitingForDoubleClick)
            {
                isWaitingForDoubleClick = false;
                play_sound(evt);
                _events?.Invoke(name);
                _extraEvents?.Invoke(name, 1.ToString());
            }
        }

        /// <summary>
        /// Clicks made during a long press, or right after one, are dropped. In double-click mode
        /// the first click only starts the wait. A second click before the wait ends sends code 2
        /// and clears the flag, so the coroutine then does nothing. Example with interval 0.3:
        /// clicks at 0 and 0.2 give one 2, and a lone click gives 1 at 0.3.
        /// </summary>
        void Click(PointerEventData evt)
        {
            if (!IsActive() || !IsInteractable() || _Pressing || _pressTrigger)
                return;

            // 如果已经在等待双击，则说明这是第二次点击
            if (isWaitingForDoubleClick && type.HasFlag(ClickType.DoubleClick))
            {
                isWaitingForDoubleClick = false; // 重置双击等待状态
                play_sound(evt);
                _events?.Invoke(name);
                _extraEvents?.Invoke(name, 2.ToString());
                return;
            }

            // 单击模式下直接触发单点事件
            if (type.HasFlag(ClickType.Click) && !type.HasFlag(ClickType.DoubleClick))
            {
                play_sound(evt);
                _events?.Invoke(name);
                var pointerAware = type.HasFlag(ClickType.PointerEnter) ||
                    type.HasFlag(ClickType.PointerExit) || type.HasFlag(ClickType.PointerMove);
                _extraEvents?.Invoke(name, pointerAware ? pointer_event_payload(ClickType.Click, evt) :
                    1.ToString());
            }

            // 双击模式下启动双击或单击延迟判断
            if (type.HasFlag(ClickType.DoubleClick))
            {
                isWaitingForDoubleClick = true;
                StartCoroutine(WaitForDoubleClick(evt));
            }
        }

        private bool isWaitingForDoubleClick;

        /// <summary>
        /// Keyboard input even callback.
        /// </summary>
        /// <param name="evt">Event data.</param>
        public virtual void OnSubmit(BaseEventData evt)
        {
            if (!IsActive() || !IsInteractable())
                return;

            // Only the Click flag is checked here. Click receives evt cast to PointerEventData; if
            // that cast gives null, any payload falls back to Input.mousePosition.
            if(!type.HasFlag(ClickType.Click))
                return;    

            Click(evt as PointerEventData);
            DoStateTransition(SelectionState.Pressed, false);
        }


        void play_sound(PointerEventData eventData)
        {
            _ = eventData?.button;
        }

        /// <summary>
        /// With no type bit set a press is ignored entirely, so no press state or pressed visual.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            if(type == 0)
                return;

            base.OnPointerDown(eventData);
            // Marks the start of the hold that check_press measures. Clearing _pressTrigger lets
            // this press produce a click again.
            _curPointDownTime = Time.time;
            _Pressing = true;
            _pressTrigger = false;
        }

        /// <summary>
        /// Clears _Pressing but not _pressTrigger. Unity sends pointer up before the click, so the
        /// click that ends a long press is still blocked.
        /// </summary>
        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            _Pressing = false;
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            if (IsActive() && type.HasFlag(ClickType.PointerExit))
            {
                _extraEvents?.Invoke(name, 16.ToString());
            }
            base.OnPointerExit(eventData);
        
            // Leaving the element also ends the hold, so a long press cannot fire after the
            // pointer moves off.
            _Pressing = false;
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);

            if (IsActive() && type.HasFlag(ClickType.PointerEnter))
            {
                _extraEvents?.Invoke(name, pointer_event_payload(ClickType.PointerEnter, eventData));
            }
        }

        public void OnPointerMove(PointerEventData eventData)
        {
            if (IsActive() && type.HasFlag(ClickType.PointerMove))
            {
                _extraEvents?.Invoke(name, pointer_event_payload(ClickType.PointerMove, eventData));
            }
        }

        /// <summary>
        /// Builds "type:u:v", where u runs 0..1 from left to right and v runs 0..1 from top to
        /// bottom within this rect. Both default to 0.5 when there is no RectTransform, the
        /// projection fails or a side has zero size. Example: xMin -50, width 100, yMax 20, height
        /// 40 and local point (25, 10) give u = 75/100 = 0.75 and v = 10/40 = 0.25.
        /// </summary>
        private string pointer_event_payload(ClickType eventType, PointerEventData eventData)
        {
            var u = 0.5f;
            var v = 0.5f;
            var rect = transform as RectTransform;
            var screenPoint = eventData == null ? (Vector2)Input.mousePosition : eventData.position;
            var canvas = rect == null ? null : rect.GetComponentInParent<Canvas>();
            var uiCamera = eventData != null ? eventData.enterEventCamera :
                (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera);

            if (rect != null && RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screenPoint, uiCamera,
                out var localPoint))
            {
                var rectData = rect.rect;
                if (rectData.width > Mathf.Epsilon)
                    u = Mathf.Clamp01((localPoint.x - rectData.xMin) / rectData.width);
                if (rectData.height > Mathf.Epsilon)
                    v = Mathf.Clamp01((rectData.yMax - localPoint.y) / rectData.height);
            }

            // Pointer payloads are consumed directly by Lua. Keep them locale-stable;
            // Android can emit comma decimal strings under tr-TR/de/fr/ru cultures.
            return ((int)eventType).ToString(CultureInfo.InvariantCulture) + ":" +
                u.ToString("R", CultureInfo.InvariantCulture) + ":" +
                v.ToString("R", CultureInfo.InvariantCulture);
        }

        public void RemoveAllListeners()
        {
            _extraEvents.RemoveAllListeners();
            _events.RemoveAllListeners();
        }

        /// <summary>
        /// The Lua function is cast to both delegate shapes and added to each list whose cast
        /// succeeds, so one function can end up on both lists.
        /// </summary>
        public void AddListener(LuaFunction call)
        {
            //先转型成两个参数参数函数
            var m = call.Cast<Action<string, string>>();

            if (m != null)
            {
                _extraEvents.AddListener(m);
            }

            //转型成一个参数函数
            var a = call.Cast<Action<string>>();

            if (a != null)
            {
                _events.AddListener(a);
            }
        }

        public void RemoveListener(LuaFunction call)
        {
            //先转型成两个参数参数函数
            var m = call.Cast<Action<string, string>>();

            if (m != null)
            {
                _extraEvents.RemoveListener(m);
            }

            //转型成一个参数函数
            var a = call.Cast<Action<string>>();

            if (a != null)
            {
                _events.RemoveListener(a);
            }
        }

        /// <summary>
        /// Fires only the name-only event; _extraEvents listeners are not called.
        /// </summary>
        void IUIClickable.ManualInvoke()
        {
            _events.Invoke(name);
        }

        public void AddListener(Action<string, string> action)
        {
            _extraEvents.AddListener(action);
        }

        public void RemoveListener(Action<string, string> action)
        {
            _extraEvents.RemoveListener(action);
        }

        public void AddListener(Action<string> action)
        {
            _events.AddListener(action);
        }

        public void RemoveListener(Action<string> action)
        {
            _events.RemoveListener(action);
        }

        protected virtual void OnDestroy()
        {
            _Pressing = false;
            _pressTrigger = false;
            _persistentPointerInside = false;
            lastRightClickTime = Mathf.NegativeInfinity;

            // Only destroy drops the listeners; OnDisable leaves them registered.
            RemoveAllListeners();
            base.OnDestroy();
        }

        protected override void OnDisable()
        {
            // Resets press and pointer-tracking state so that re-enabling starts clean.
            _Pressing = false;
            _pressTrigger = false;
            _persistentPointerInside = false;
            lastRightClickTime = Mathf.NegativeInfinity;

            base.OnDisable();
        }

        string IUIElement.name => base.name;

        Transform IUIElement.transform => base.transform;

        public void SetValue(int val)
        {
            type = (ClickType)val;
        }

        public int GetValue()
        {
            return (int)type;
        }
    }
}
