using UnityEngine.EventSystems;

namespace game.ui {
    /// <summary>
    /// Base of the GridLayoutCard UI component (mono.dll). No code in the tree reads or calls members of it,
    /// so it declares none.
    /// </summary>
    public abstract class GridLayoutCard_Dll : UIBehaviour {
    }
}
