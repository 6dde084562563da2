using UnityEngine;

using game.physic;
using game.manager;
using game.ai.config;
using game.world;
using game.mediator;

namespace mono.test {
    /// <summary>
    /// Empty test component; adds nothing beyond MonoBehaviour.
    /// </summary>
    public class TestAsync : MonoBehaviour {
    }
}
