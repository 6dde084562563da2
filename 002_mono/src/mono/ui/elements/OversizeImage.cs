/*
 * Sealed edit-mode component with no members beyond pure.ui.OversizeImage_Dll.
 */
using UnityEngine;
using UnityEngine.UI;
using pure.ui;

namespace mono.ui.elements
{
    [ExecuteInEditMode]
    public sealed class OversizeImage : pure.ui.OversizeImage_Dll
    {
    }
}
