/*
 * Sealed subclass of game.ui.PaneContentSize_Dll that also runs in edit mode.
 */
namespace mono.ui.utils
{
    using game.ui;
    using UnityEngine;

    [ExecuteInEditMode]
    public sealed class PaneContentSize : game.ui.PaneContentSize_Dll
    {
    }
}
