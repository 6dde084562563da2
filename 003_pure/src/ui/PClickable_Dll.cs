/*
 * Button-like selectable that reports clicks by sending the GameObject's name to its string
 * listeners. A left-button click or a submit reaches Press, which fires only while the component
 * is active and interactable. A left-button press down plays the assigned sound through UIManager.
 * Lua functions are cast to Action<string> and kept in the same event list, which is emptied on
 * destroy.
 */
using System;
using pure.utils.events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XLua;

namespace pure.ui
{
    public class PClickable_Dll : Selectable, IPointerClickHandler, IUIClickable, IEventDispatcher<string>, ILuaEvent, IUIElement
    {
        private readonly SimpleEvent<string> _events = new SimpleEvent<string>();
        public AudioSource sound;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive()) return;
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        private void Press()
        {
            // This second check matters for OnPointerClick, which tests only IsActive.
            if (!IsActive() || !IsInteractable()) return;
            _events.Invoke(name);
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            Press();
            // The false argument lets the pressed transition animate rather than jump.
            DoStateTransition(SelectionState.Pressed, false);
        }
        #region play sound
        private void play_sound(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            UIManager.PlaySound(sound);
        }

        /// <summary>
        /// The sound plays on press down, before the click, and only for the left button.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            play_sound(eventData);
            base.OnPointerDown(eventData);
        }
        #endregion

        public void RemoveAllListeners()
        {
            _events.RemoveAllListeners();
        }

        public void AddListener(Action<string> action)
        {
            _events.AddListener(action);
        }

        public void AddListener(LuaFunction call)
        {
            _events.AddListener(call.Cast<Action<string>>());
        }

        public  void RemoveListener(LuaFunction call)
        {
            _events.RemoveListener(call.Cast<Action<string>>());
        }

        public void RemoveListener(Action<string> action)
        {
            _events.RemoveListener(action);
        }


        protected override void OnDestroy()
        {
            RemoveAllListeners();
            base.OnDestroy();
        }

        /// <summary>
        /// Fires listeners directly, skipping the active, interactable and button checks that
        /// clicks go through.
        /// </summary>
        void IUIClickable.ManualInvoke()
        {
            _events.Invoke(name);
        }
        public  sealed class Runtime : PClickable_Dll
        {

        }
    }
}
