using UnityEngine;

namespace pure.utils.memory
{
    /// <summary>
    /// Marks an object borrowed from the scene rather than taken from the pool; the message says
    /// whose it is, for whoever inspects the object.
    /// </summary>
    public class GameObjectPoolDebug : MonoBehaviour
    {
        public string message;
    }
}
