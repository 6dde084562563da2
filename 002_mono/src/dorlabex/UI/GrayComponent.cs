/*
 * Base for grayable parts: each subclass keeps a not-gray flag through IValueField<bool> and, as
 * an IMaterialModifier, can swap in a gray material.
 */
using pure.ui;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace dorlabex.UI
{    
    // 灰度 component
    public abstract class GrayComponent : UIBehaviour, IValueField<bool>, IMaterialModifier
    {
        public abstract void SetValue(bool val);

        public abstract bool GetValue();

        public abstract Material GetModifiedMaterial(Material baseMaterial);
    }
}
