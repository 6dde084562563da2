/*
 * Subclass of game.ui.GridLayoutAlign_Dll that also runs in edit mode.
 */
namespace mono.ui.grid
{
    using game.ui;
    using UnityEngine;

    [ExecuteInEditMode]
    public class GridLayout_Align : game.ui.GridLayoutAlign_Dll
    {
    }
}
