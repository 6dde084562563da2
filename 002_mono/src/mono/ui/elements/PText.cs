/*
 * Sealed edit-mode component, menu entry UI/Text, adding nothing to game.ui.PText_Dll.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using pure.ui;

namespace mono.ui.elements
{
    [ExecuteInEditMode]
    [AddComponentMenu("UI/Text")]
    public sealed class PText : game.ui.PText_Dll
    {
    }
}
