/*
 * Sealed edit-mode component with no members beyond pure.ui.PImageBlendMode_Dll.
 */
using UnityEngine;
using UnityEngine.UI;

namespace mono.ui.elements
{
    [ExecuteInEditMode]
    public sealed class ImageBlendMode : pure.ui.PImageBlendMode_Dll
    {
    }
}
