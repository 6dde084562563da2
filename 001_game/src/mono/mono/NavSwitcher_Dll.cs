using game.manager;
using game.physic;
using UnityEngine;

namespace game.mono.mono
{
    /// <summary>
    /// A patch of a nav scene (the triangles it covers, found when it was laid out) that can be
    /// switched off; patrols may be told to keep out of it.
    /// </summary>
    public abstract class NavSwitcher_Dll : MonoBehaviour
    {
        /// <summary>
        /// The layer of the nav scene the triangles belong to.
        /// </summary>
        public short layer;

        public int[] triangles = new int[0];

        /// <summary>
        /// The nav scene of the layer while it is loaded, else null.
        /// </summary>
        public IPhysicScene navScene => EntityManager.TryGetNavigator(layer, out var nav) ? nav : null;
    }
}
