/*
 * Sealed edit-mode component, menu entry UI/NumberField, adding nothing to
 * pure.ui.NumberField_Dll.
 */
using UnityEngine;
using UnityEngine.UI;
using pure.ui;
using UnityEngine.EventSystems;


namespace mono.ui.elements
{
    [ExecuteInEditMode]
    [AddComponentMenu("UI/NumberField", 33)]
    public sealed class NumberField : pure.ui.NumberField_Dll
    {
    }
}
