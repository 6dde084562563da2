/*
 * Sealed component that adds nothing to game.ui.ColorCache_Dll.
 */
namespace mono.ui.elements
{
    using game.ui;
    using UnityEngine;
    using UnityEngine.UI;

    public sealed class ColorCache : game.ui.ColorCache_Dll
    {
    }
}
