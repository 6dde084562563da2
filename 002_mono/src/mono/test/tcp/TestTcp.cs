/*
 * Empty MonoBehaviour with no members; the imported namespaces go unused.
 */
using pure;
using pure.ticker;
using UnityEngine;

namespace mono.test.tcp {
    public class TestTcp : MonoBehaviour {
    }
}
