/*
 * Sealed subclass of game.ui.PBar_Dll, listed as UI/Bar, requiring a RectTransform, running in
 * edit mode.
 */
namespace mono.ui.elements
{
    using game.ui;
    using UnityEngine;
    using UnityEngine.UI;

    [AddComponentMenu("UI/Bar", 33)]
    [RequireComponent(typeof(RectTransform))]
    [ExecuteInEditMode]
    public sealed class Bar : game.ui.PBar_Dll
    {
    }
}
