/*
 * Turns left-button pointer down and up on a selectable control into a (name, pressed) event that
 * C# delegates and XLua functions can both subscribe to. A press fires only while the control is
 * active and interactable and is recorded in _pressed. A release fires only while that flag is
 * set, so listeners see a release only after a press. Each event also moves the selection state to
 * Pressed or back to Normal. All listeners share one SimpleEvent, which is emptied on destroy.
 */
using System;
using pure.utils;
using pure.utils.events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using XLua;

namespace pure.ui
{
    /// <summary>
    /// Unity adds a RectTransform whenever this component is added.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class PPressable_Dll : Selectable, IUIPressable, IEventDispatcher<string, bool>, IEventInvoker,
        ILuaEvent
    {
        private SimpleEvent<string, bool> _events = new SimpleEvent<string, bool>();
        /// <summary>
        /// Set on a left-button press and cleared on the matching release. This pairs up and down
        /// events.
        /// </summary>
        private bool _pressed;

        /// <summary>
        /// A concrete subclass of the abstract class, so it can be added as a component.
        /// </summary>
        public class Runtime : PPressable_Dll
        {
        }

        public void RemoveAllListeners()
        {
            _events.RemoveAllListeners();
        }

        public void AddListener(Action<string, bool> action)
        {
            _events.AddListener(action);
        }

        public void RemoveListener(Action<string, bool> action)
        {
            _events.RemoveListener(action);
        }

        public void AddListener(LuaFunction call)
        {
            // The Lua function is wrapped as an Action<string, bool>, so Lua listeners receive the
            // same (name, pressed) arguments.
            _events.AddListener(call.Cast<Action<string, bool>>());
        }

        public void RemoveListener(LuaFunction call)
        {
            _events.RemoveListener(call.Cast<Action<string, bool>>());
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable() && eventData.button == PointerEventData.InputButton.Left)
            {
                _pressed = true;
                // Listeners are notified before the Pressed visual transition is applied. The
                // event carries the GameObject name and true.
                _events.Invoke(name, true);
                DoStateTransition(SelectionState.Pressed, true);
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            // A press that was sent is always released, even if the control stopped being
            // interactable while held.
            if (IsActive() && _pressed && eventData.button == PointerEventData.InputButton.Left)
            {
                _pressed = false;
                _events.Invoke(name, false);
                // The state returns to Normal instantly, whatever the pointer position at release.
                DoStateTransition(SelectionState.Normal, true);
            }
        }

        void IUIPressable.ManualInvoke(bool on)
        {
            // Fires the event directly without changing _pressed or the visual state, so a later
            // pointer-up does not depend on it.
            _events.Invoke(name, on);
        }

        protected override void OnDestroy()
        {
            // Listeners are dropped before base cleanup, so no callback outlives the component.
            RemoveAllListeners();
            base.OnDestroy();
        }
    }
}
