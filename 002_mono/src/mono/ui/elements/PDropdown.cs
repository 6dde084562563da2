/*
 * Sealed edit-mode component that needs a RectTransform, has the menu entry UI/Dropdown, and adds
 * nothing to game.ui.PDropDown_Dll.
 */
using UnityEngine;
using UnityEngine.UI;
using pure.ui;
using UnityEngine.EventSystems;

namespace mono.ui.elements
{
    [RequireComponent(typeof(RectTransform))]
    [ExecuteInEditMode]
    [AddComponentMenu("UI/Dropdown", 34)]
    public sealed class PDropdown : game.ui.PDropDown_Dll
    {
    }
}
