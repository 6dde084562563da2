/*
 * Serializable RVO tuning values with inspector ranges; ToJson writes each of the four fields
 * under its own name.
 */
using game.ai;
using pure.utils.json;
using System;
using UnityEngine;

namespace game.physic {
    [Serializable]
    public class RvoData {
        [Range(0.01f, 5f)] public float neighborDistance = 3;
        [Range(0.01f, 5f)] public float timeHorizon = 2;
        [Range(0.01f, 5f)] public float obstDistance = 2;
        [Range(0.01f, 10f)] public float timeHorizonObst = 0.5f;

        /// <summary>
        /// The ranges only limit inspector editing; ToJson writes whatever values the fields hold.
        /// </summary>
        internal JsonObject ToJson() {
            return new() {
                ["neighborDistance"] = neighborDistance,
                ["timeHorizon"] = timeHorizon,
                ["obstDistance"] = obstDistance,
                ["timeHorizonObst"] = timeHorizonObst
            };
        }
    }
}
