using UnityEngine.UI;

namespace pure.ui {
    /// <summary>
    /// Base of the Shape image (mono.dll): a maskable graphic. No code in the tree reads or calls
    /// members of its own, so it declares none.
    /// </summary>
    public abstract class ShapeImage_Dll : MaskableGraphic {
    }
}
