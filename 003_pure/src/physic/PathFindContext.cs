/*
 * Holds the input to a path query: the source, the destination, a radius and a loopAdd count.
 */
using UnityEngine;

namespace pure.physic {
    public struct PathFindContext {
        public Vector3 source;
        public Vector3 destiny;
        public float radius;
        public int loopAdd;
    }
}
