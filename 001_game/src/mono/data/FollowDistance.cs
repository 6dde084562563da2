/*
 * Serializable follow setting holding a distance and a stand time, each labelled by a Description.
 */
using System.ComponentModel;
using UnityEngine;

namespace game.mono.data {
    [System.Serializable]
    public struct FollowDistance {

        [Description("距离")]
        public float distance;
        [Description("滞留时长")]
        public float standTime;
    }
}
