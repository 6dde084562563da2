/*
 * Sealed edit-mode component with no members beyond pure.ui.PixelDisperImage_Dll.
 */
using UnityEngine;
using UnityEngine.UI;
using pure.ui;

namespace mono.ui.elements
{
    [ExecuteInEditMode]
    public sealed class PixelDisperImage : pure.ui.PixelDisperImage_Dll
    {
    }
}
