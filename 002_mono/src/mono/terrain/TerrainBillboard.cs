/*
 * Holds a Renderer and a Transform reference, both public but hidden in the inspector; it has no
 * behaviour.
 */
using game.manager;
using pure.utils.mathTools;
using UnityEngine;

namespace mono.terrain {
    public class TerrainBillboard : MonoBehaviour {

        [HideInInspector]
        public Renderer render;

        [HideInInspector]
        public Transform matrix;

    }
}
