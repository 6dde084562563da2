/*
 * Sealed edit-mode component with no members beyond pure.ui.PTransparentMask_Dll.
 */
using UnityEngine;
using UnityEngine.UI;
using pure.ui;


namespace mono.ui.elements
{
    [ExecuteInEditMode]
    public sealed class PTransparentMask : pure.ui.PTransparentMask_Dll
    {
    }
}
