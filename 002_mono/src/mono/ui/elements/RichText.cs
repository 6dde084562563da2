/*
 * Sealed edit-mode component with menu entry UI/Rich Text and no members beyond
 * game.ui.PRichText_Dll.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using game.ui;
using pure.refactor;

using pure.ui;


namespace mono.ui.elements
{
    [AddComponentMenu("UI/Rich Text", 39)]
    [ExecuteInEditMode]
    public sealed class RichText : game.ui.PRichText_Dll
    {
    }
}
