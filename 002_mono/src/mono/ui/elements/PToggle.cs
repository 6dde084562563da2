/*
 * Sealed component that adds no members to game.ui.PToggle_Dll.
 */
using UnityEngine;
using UnityEngine.UI;
using pure.ui;
using UnityEngine.EventSystems;

namespace mono.ui.elements
{
    public sealed class PToggle : game.ui.PToggle_Dll
    {
    }
}
