/*
 * Sealed component that adds nothing to game.ui.ItemFocusTweenAlha_Dll.
 */
namespace mono.ui.grid
{
    using game.ui;
    using UnityEngine.UI;

    public sealed class ItemFocus_TweenAlpha : game.ui.ItemFocusTweenAlha_Dll
    {
    }
}
