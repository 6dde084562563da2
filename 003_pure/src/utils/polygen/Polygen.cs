using System;

namespace pure.utils.polygen {
    /// <summary>
    /// A polygon as an AreaCombine (mono.dll) holds it. No code in the tree reads members of it, so
    /// it declares none.
    /// </summary>
    [Serializable]
    public class Polygen {
    }
}
