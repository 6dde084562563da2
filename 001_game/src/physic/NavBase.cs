/*
 * Abstract Unity component that exposes a navigation scene and the raw bytes it is built from.
 */
using UnityEngine;

namespace game.physic
{
    public abstract class NavBase : MonoBehaviour
    {
        public abstract NavScene navScene { get; }
        public abstract byte[] GetNavData();
    }
}
