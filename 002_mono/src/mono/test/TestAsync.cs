/*
 * Empty MonoBehaviour with no members; the imported namespaces go unused.
 */
using UnityEngine;

using game.physic;
using game.manager;
using game.mediator;

namespace mono.test {
    public class TestAsync : MonoBehaviour {
    }
}
