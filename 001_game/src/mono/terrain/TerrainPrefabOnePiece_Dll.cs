/*
 * Component whose only member recomputes its GameObject's bounds on every read.
 */
using pure.utils.memory;
using UnityEngine;

namespace game.mono.terrain {
    public abstract class TerrainPrefabOnePiece_Dll : MonoBehaviour {
        public Bounds bounds => GameObjectUtils.GetBounds(gameObject);
    }
}
