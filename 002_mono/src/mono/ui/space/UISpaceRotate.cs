/*
 * Sealed component that adds nothing to game.ui.UISpaceRotate_Dll.
 */
namespace mono.ui.space
{
    using game.ui;
    using UnityEngine;

    public sealed class UISpaceRotate : game.ui.UISpaceRotate_Dll
    {
    }
}
