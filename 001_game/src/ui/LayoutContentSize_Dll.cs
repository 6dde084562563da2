using UnityEngine.EventSystems;

namespace game.ui {
    /// <summary>
    /// Base of the LayoutContentSize UI component (mono.dll). No code in the tree reads or calls members of it,
    /// so it declares none.
    /// </summary>
    public abstract class LayoutContentSize_Dll : UIBehaviour {
    }
}
