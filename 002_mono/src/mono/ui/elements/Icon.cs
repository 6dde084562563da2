/*
 * Sealed component that runs in edit mode and adds nothing to pure.ui.PIcon_Dll.
 */
using UnityEngine;
using UnityEngine.UI;

namespace mono.ui.elements
{
    [ExecuteInEditMode]
    public sealed class Icon : pure.ui.PIcon_Dll
    {
    }
}
