/*
 * Sealed component that adds nothing to game.mono.misc.LookAt_Dll.
 */
namespace mono.ui.hud
{
    using game.mono.misc;
    using UnityEngine;

    public sealed class LookAt : game.mono.misc.LookAt_Dll
    {
    }
}
