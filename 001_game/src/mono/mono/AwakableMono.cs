using game.mono.interfaces;
using UnityEngine;

namespace game.mono.mono
{
    /// <summary>
    /// A component the scene starter wakes when its scene starts.
    /// </summary>
    public abstract class AwakableMono : MonoBehaviour, IAwaker
    {
        public abstract void OnSceneStart();
    }
}
