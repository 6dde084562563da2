/*
 * Sealed component that adds no members to game.ui.QuitButton_Dll.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


namespace mono.ui.elements
{
    public sealed class QuitButton : game.ui.QuitButton_Dll
    {
    }
}
