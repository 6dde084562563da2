/*
 * Sealed component that adds no members to game.ui.MultiBlurMask_Dll.
 */
using UnityEngine;
using UnityEngine.UI;
using pure.ui;

namespace mono.ui.elements
{
    public sealed class MultiBlurMask: game.ui.MultiBlurMask_Dll
    {
    }
}
