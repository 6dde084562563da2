/*
 * Switches a button between normal and grayed. SetValue passes the flag to every assigned
 * GrayComponent and sets the first child Selectable's interactable to match. true means not gray
 * and interactable.
 */
using pure.ui;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace dorlabex.UI
{
    public class GrayButton : UIBehaviour, IValueField<bool>
    {
        bool m_isNotGray = true;

        public GrayComponent[] components;

        private Selectable m_selectable;

        public void SetValue(bool val)
        {
            // Looked up again on every call. If no Selectable is found, setting interactable below
            // throws.
            m_selectable = gameObject.GetComponentInChildren<Selectable>();
            m_isNotGray = val;

            foreach (IValueField<bool> item in components)
            {
                if(item != null)
                    item.SetValue(val);
            }
            m_selectable.interactable = val;
        }

        public bool GetValue()
        {
            return m_isNotGray;
        }
    }
}
