/*
 * Describes a navigation location sample: its position, triangle index, layer, and whether it is
 * passable.
 */
using UnityEngine;

namespace pure.physic {
    public struct NavLocationInfo {
        public Vector3 pos;
        public int triangle;
        public short layer;
        public bool passable;
    }
}
