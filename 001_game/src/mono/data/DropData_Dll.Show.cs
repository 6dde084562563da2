using System;
using game.mono.avatar;
using UnityEngine;

namespace game.mono.data
{
    /// <summary>
    /// What a landed drop shows: the label over it (when it has a text), the effect on its bone,
    /// the skin effects of its variant, and what it shows to units nearby.
    /// </summary>
    public abstract partial class DropData_Dll
    {
        public GameObject label;

        public GameObject effectPrefab;

        public NearbyData nearbyData = new NearbyData();

        [NonSerialized]
        public readonly SkinBoneEffect effects = new SkinBoneEffect();
    }
}
