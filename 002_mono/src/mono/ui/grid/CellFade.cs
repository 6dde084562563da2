/*
 * Sealed component that adds nothing to game.ui.CellFade_Dll.
 */
namespace mono.ui.grid
{
    using game.ui;
    using UnityEngine;
    using UnityEngine.UI;

    public sealed class CellFade : game.ui.CellFade_Dll
    {
    }
}
