/*
 * Sealed component listed as UI/Scroll Rect, extending game.ui.ScrollRect_Dll unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

namespace mono.ui.elements
{
    [AddComponentMenu("UI/Scroll Rect", 37)]
    public sealed class ScrollView : game.ui.ScrollRect_Dll
    {
    }
}
