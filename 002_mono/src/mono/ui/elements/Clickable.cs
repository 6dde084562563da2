/*
 * Sealed subclass of pure.ui.PClickable_Dll, listed as UI/Clickable, that requires a
 * RectTransform.
 */
namespace mono.ui.elements
{
    using pure.ui;
    using UnityEngine;
    using UnityEngine.UI;

    [AddComponentMenu("UI/Clickable", 36)]
    [RequireComponent(typeof(RectTransform))]
    public sealed class Clickable : pure.ui.PClickable_Dll
    {
    }
}
