using System;
using pure.ui;
using pure.utils.events;
using UnityEngine;
using UnityEngine.EventSystems;

namespace game.ui
{
    /// <summary>
    /// One tab of a tab navigator: a click does not switch it, it tells changeHandler, and the
    /// navigator sets isOn on the tab it selects.
    /// </summary>
    public abstract class PTab_Dll : PToggle_Dll
    {
        [NonSerialized] public int index;
        public TextBase targetText;
        public LangImage_Dll img;
        public GameObject redpoint;
        [NonSerialized] public readonly SimpleEvent<PTab_Dll> changeHandler = new SimpleEvent<PTab_Dll>();

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            changeHandler.Invoke(this);
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            changeHandler.Invoke(this);
        }

        /// <summary>
        /// Turns the tab off, as before anything is selected.
        /// </summary>
        public void ForseDisabled()
        {
            isOn = false;
        }
    }
}
