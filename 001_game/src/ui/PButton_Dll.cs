/*
 * Turns the pointer events of a selectable into a single click event that reports press, release
 * and click. Each pointer event goes through raise, which passes on only left-button events from
 * an active, interactable button. Submit from keyboard or gamepad reports a click and shows the
 * pressed state.
 */
using System;
using pure.lang;
using pure.ui;
using pure.utils.events;
using pure.utils.input;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace game.ui
{
    /// <summary>
    /// Button of the UI kit: tells its click event when it is pressed, released and clicked with
    /// the left button, and plays its sound on press.
    /// </summary>
    public abstract class PButton_Dll : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public TextBase text;
        public LangImage_Dll lang;
        public AudioSource sound;
        [NonSerialized] public readonly SimpleEvent<ButtonStatus> click = new SimpleEvent<ButtonStatus>();

        private void raise(PointerEventData eventData, ButtonStatus status)
        {
            // Right and middle buttons raise nothing, and neither does a disabled or
            // non-interactable button.
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            click.Invoke(status);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                // The sound is chosen only by the button that was pressed; raise then applies its
                // own checks.
                UIManager.PlaySound(sound);
            }
            raise(eventData, ButtonStatus.Press);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            raise(eventData, ButtonStatus.Release);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            raise(eventData, ButtonStatus.Click);
        }

        public void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            click.Invoke(ButtonStatus.Click);
            // Submit comes with no pointer, so the pressed look is set here with a state
            // transition that is not instant.
            DoStateTransition(SelectionState.Pressed, false);
        }
    }
}
