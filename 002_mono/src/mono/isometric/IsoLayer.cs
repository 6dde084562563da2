/*
 * Edit-mode IsoLayer_Dll subclass. Its CreateBlock override builds each tile as a new GameObject,
 * named by its row and column and placed on layer 11, then returns the IsoTile added to it.
 */
using game.mono.isometric;
using UnityEngine;

namespace mono.isometric
{
    [ExecuteInEditMode]
    public sealed class IsoLayer : IsoLayer_Dll
    {
        protected override IsoTile_Dll CreateBlock(int row, int col)
        {
            var go = new GameObject();
            go.name = "__LAYER_BLOCK_" + row.ToString() + "_" + col.ToString() + "__";
            go.layer = 11; //make sure real layer is layer11
            return go.AddComponent<IsoTile>();
        }
    }
}
