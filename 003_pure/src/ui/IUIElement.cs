/*
 * Describes a minimal UI element that has only a name and a transform.
 */
using UnityEngine;

namespace pure.ui {
    public interface IUIElement {
        string name { get; }
        Transform transform { get; }


    }
}
