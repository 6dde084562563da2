using System;
using UnityEngine;

namespace game.mono.data.npc
{
    /// <summary>
    /// One label an NPC shows: its kind and the prefab drawn for it.
    /// </summary>
    [Serializable]
    public class NpcLabel
    {
        public NpcLabelType type;
        public GameObject prefab;
    }
}
