/*
 * Serializable pair of a string name and an integer value.
 */
using System;
using UnityEngine;

namespace game.mono.avatar {

    [Serializable]
    public struct SkinVariantCondition {
        public string name;
        public int value;
    }
}
