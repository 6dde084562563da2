/*
 * Serializable record pairing a range with a prefab path; it counts as active only when the path
 * is non-empty, and its visible flag starts true.
 */
using System;
using game.mono.range;
using pure.refactor;

namespace game.mono.data
{
    [Serializable]
    public class NearbyData
    {
        public Range_Data range;
        [Asset(typeof(UnityEngine.GameObject),"prefab")]
        public string prefab;
        public bool isActive { get => !string.IsNullOrEmpty(prefab); }
        public bool visible { get => _visible; set => _visible = value; }
        bool _visible = true;
    }
}
