/*
 * Sealed edit-mode component, menu entry UI/Button, adding nothing to game.ui.PButton_Dll.
 */
using UnityEngine;
using UnityEngine.UI;
using pure.ui;
using UnityEngine.EventSystems;

namespace mono.ui.elements
{
    [ExecuteInEditMode]
    [AddComponentMenu("UI/Button")]
    public sealed class PButton : game.ui.PButton_Dll
    {
    }
}
