/*
 * Identifies one drawn submesh by pairing a Renderer with its submesh index.
 */
using UnityEngine;

namespace game.mono.screen {
    public struct OutlineIdentifier {
        public Renderer renderer;
        public int submesh;
    }
}
