/*
 * Toggles between two objects on focus: selecting shows on and hides off, and deselecting does the
 * reverse. An unset object is skipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using pure.utils.memory;

namespace game.ui
{
    public abstract class ItemFocusSwitcher_Dll : UIBehaviour, IFocusEffect
    {
        public GameObject on;
        public GameObject off;

        void IFocusEffect.OnSelect(bool val)
        {
            if (on)
                GameObjectUtils.SetActive(on, val);
            if (off)
                GameObjectUtils.SetActive(off, !val);
        }
    }
}
