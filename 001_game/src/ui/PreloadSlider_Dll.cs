/*
 * Exposes a Slider's value through IValueField<float>. Setting does nothing and reading returns 0
 * when no slider is assigned.
 */
using pure.ui;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace game.ui
{
    public abstract class PreloadSlider_Dll : UIBehaviour, IUIElement, IValueField<float>
    {
        public Slider slider;

        void IValueField<float>.SetValue(float val)
        {
            if (slider) slider.value = val;
        }

        float IValueField<float>.GetValue()
        {
            return slider ? slider.value : 0;
        }

        #region IUIElement

        string IUIElement.name => name;
        Transform IUIElement.transform => transform;

        #endregion
    }
}
