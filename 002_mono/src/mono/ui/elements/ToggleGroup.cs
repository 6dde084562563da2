/*
 * Sealed component, one per object, under UI/Toggle Group, extending game.ui.PToggleGroup_Dll
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using pure.ui;
using UnityEngine.EventSystems;

namespace mono.ui.elements
{
    [DisallowMultipleComponent]
    [AddComponentMenu("UI/Toggle Group", 32)]
    public sealed class ToggleGroup : game.ui.PToggleGroup_Dll
    {
    }
}
