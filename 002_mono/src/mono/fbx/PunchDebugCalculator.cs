/*
 * MonoBehaviour that only holds serialized tuning numbers with defaults; it has no methods of its
 * own.
 */
using pure.utils;
using UnityEngine;

namespace mono.fbx
{
    public class PunchDebugCalculator : MonoBehaviour
    {
        public float weight = 5f;
        public float friction = 20F;
        public float gravity = 9.8F;
        public float powerH = 15;
        public float powerV = 10;
    }
}
