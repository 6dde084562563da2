/*
 * Declares an empty abstract MonoBehaviour base with no fields or behaviour.
 */
namespace game.mono.isometric {
    using pure.refactor;
    using pure.utils;
    using UnityEngine;

    public abstract class IsoModelScalar_Dll : MonoBehaviour { }
}
