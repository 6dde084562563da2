/*
 * Open subclass that adds nothing to game.ui.GridLayoutCard_Dll.
 */
namespace mono.ui.grid
{
    using game.ui;
    using UnityEngine;

    public class GridLayout_Card : game.ui.GridLayoutCard_Dll
    {
    }
}
