/*
 * Sealed subclass of pure.ui.UIColorGroup_Dll that also runs in edit mode.
 */
namespace mono.ui.utils
{
    using pure.ui;
    using UnityEngine;

    [ExecuteInEditMode]
    public sealed class UIColorGroup : pure.ui.UIColorGroup_Dll
    {
    }
}
