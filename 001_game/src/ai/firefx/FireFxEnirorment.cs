/*
 * Bundles the context exposed by bullets and controllers: display mode, fight flag, layer override
 * and a space Transform.
 */
namespace game.ai.firefx {

    using UnityEngine;

    public struct FireFxEnirorment {
        public FireDisplay display;
        public bool fightable;
        public bool forceLayer;
        public int layer;
        public Transform space;
    }
}
