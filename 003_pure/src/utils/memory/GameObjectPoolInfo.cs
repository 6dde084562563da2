using UnityEngine;

namespace pure.utils.memory
{
    /// <summary>
    /// Put by GameObjectPool on each instance it makes. With autoLayer the pool gives a reused
    /// instance back the prefab's layer (all its children too), undoing a layer its last user
    /// set; without it the layer is left to the user.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class GameObjectPoolInfo : MonoBehaviour
    {
        public bool autoLayer = true;
    }
}
