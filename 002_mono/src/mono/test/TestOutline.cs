/*
 * Empty MonoBehaviour with no members and no behaviour.
 */
using UnityEngine;

namespace mono.test {
    public class TestOutline : MonoBehaviour {
    }
}
