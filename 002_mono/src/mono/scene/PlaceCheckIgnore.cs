/*
 * Empty sealed MonoBehaviour with no members and no behaviour of its own.
 */
using UnityEngine;

namespace mono.scene {
    public sealed class PlaceCheckIgnore : MonoBehaviour { }
}
