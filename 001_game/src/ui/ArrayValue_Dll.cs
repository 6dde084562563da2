using UnityEngine.EventSystems;

namespace game.ui {
    /// <summary>
    /// Base of the Group* UI components (mono.dll) that hold values of type T. No code in the tree
    /// reads or calls members of it, so it declares none.
    /// </summary>
    public abstract class ArrayValue_Dll<T> : UIBehaviour {
    }
}
