/*
 * Sealed component that adds no members to game.ui.RawVideoQueue_Dll.
 */
using UnityEngine;
using UnityEngine.UI;

namespace mono.ui.elements
{
    public sealed class RawVideoQueue : game.ui.RawVideoQueue_Dll
    {
    }
}
