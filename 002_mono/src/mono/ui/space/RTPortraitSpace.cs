/*
 * Sealed subclass of game.ui.RTPortraitSpace_Dll that also runs in edit mode.
 */
namespace mono.ui.space
{
    using game.ui;
    using UnityEngine;

    [ExecuteInEditMode]
    public sealed class RTPortraitSpace : game.ui.RTPortraitSpace_Dll
    {
    }
}
