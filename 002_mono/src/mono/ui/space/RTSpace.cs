/*
 * Sealed subclass of game.ui.RTSpace_Dll that also runs in edit mode.
 */
namespace mono.ui.space
{
    using game.ui;
    using UnityEngine;

    [ExecuteInEditMode]
    public sealed class RTSpace : game.ui.RTSpace_Dll
    {
    }
}
