/*
 * Subclass of game.ui.GridLayoutCentral_Dll that also runs in edit mode.
 */
namespace mono.ui.grid
{
    using game.ui;
    using UnityEngine;
    using UnityEngine.UI;

    [ExecuteInEditMode]
    public class GridLayout_Central : game.ui.GridLayoutCentral_Dll
    {
    }
}
