/*
 * Describes a plant placement: its position and force, plus a vertex range that begins at start
 * and covers numVertices entries.
 */
using UnityEngine;

namespace pure.physic {
    public struct PlantInstance {
        public Vector3 position;
        public Vector3 force;
        public int start;
        public int numVertices;
    }
}
