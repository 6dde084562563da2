using UnityEngine.EventSystems;

namespace pure.ui {
    /// <summary>
    /// Base of the UIParticleSystem UI component (mono.dll). No code in the tree reads or calls members of it,
    /// so it declares none.
    /// </summary>
    public abstract class UIParticleSystem_Dll : UIBehaviour {
    }
}
