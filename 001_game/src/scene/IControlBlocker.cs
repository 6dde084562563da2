/*
 * Exposes a SceneSpecialMode value through its sceneMode property.
 */
namespace game.scene {
    using UnityEngine;

    public interface IControlBlocker {
        SceneSpecialMode sceneMode { get; }
    }
}
