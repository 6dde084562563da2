/*
 * Sealed component that adds nothing to game.ui.PBloodText_Dll.
 */
namespace mono.ui.elements
{
    using game.ui;
    using UnityEngine;

    public sealed class BloodText : game.ui.PBloodText_Dll
    {
    }
}
