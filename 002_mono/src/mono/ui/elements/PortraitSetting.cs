/*
 * Sealed edit-mode component with no members beyond game.ui.PortraitSetting_Dll.
 */
using UnityEngine;
using UnityEngine.UI;

namespace mono.ui.elements
{
    [ExecuteInEditMode]
    public sealed class PortraitSetting : game.ui.PortraitSetting_Dll
    {
    }
}
