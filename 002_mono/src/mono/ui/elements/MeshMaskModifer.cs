/*
 * Sealed edit-mode component with no members beyond game.ui.MeshMaskModifier_Dll.
 */
using UnityEngine;
using UnityEngine.UI;

namespace mono.ui.elements
{
    [ExecuteInEditMode]
    public sealed class MeshMaskModifer : game.ui.MeshMaskModifier_Dll
    {
    }
}
