/*
 * Forwards IValueField<string> writes and reads to a component chosen in the inspector. A target
 * that is this component itself, or that does not implement the interface, is ignored: SetValue
 * then does nothing and GetValue returns an empty string. The IUIElement members expose this
 * object's own name and transform.
 */
using UnityEngine;
using UnityEngine.UI;
using pure.refactor;
using pure.ui;
using UnityEngine.EventSystems;

namespace mono.ui.elements
{
    public class TextByPass : UIBehaviour, IUIElement, IValueField<string>
    {
        [TypeLimite(typeof(Component), new[] { typeof(IValueField<string>) })]
        public Component target;

        void IValueField<string>.SetValue(string val)
        {
            // Forwarding to itself would call this same method again without end.
            if(target == this)
            {
                return;
            }
            

            // A null target also casts to null and is skipped below.
            var wfield = target as IValueField<string>;

            if (wfield != null)
            {
                wfield.SetValue(val);
            }
        }

        string IValueField<string>.GetValue()
        {
            if(target == this)
            {
                return string.Empty;
            }

            var wfield = target as IValueField<string>;

            if(wfield == null)
            {
                return string.Empty;
            }
            else
            {
                return wfield.GetValue();
            }
        }

        string IUIElement.name
        {
            get
            {
                return name;
            }
        }

        Transform IUIElement.transform
        {
            get
            {
                return transform;
            }
        }
    }
}
