/*
 * Declares an empty abstract MonoBehaviour base with no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game.mono.mono {
    public abstract class RaycastGroup_Dll : MonoBehaviour {
    }
}
