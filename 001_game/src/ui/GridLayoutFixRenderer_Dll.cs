using UnityEngine;

namespace game.ui
{
    /// <summary>
    /// Marks a grid pane whose cells take their skin as it is, without the demo cell.
    /// </summary>
    public abstract class GridLayoutFixRenderer_Dll : MonoBehaviour
    {
    }
}
