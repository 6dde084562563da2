/*
 * Subclass of game.ui.GridLayoutAverage_Dll that also runs in edit mode.
 */
namespace mono.ui.grid
{
    using game.ui;
    using UnityEngine;

    [ExecuteInEditMode]
    public class GridLayoutAverage : game.ui.GridLayoutAverage_Dll
    {
    }
}
