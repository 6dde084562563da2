using System;
using pure.utils.json;
using UnityEngine;

namespace game.mono.data.npc
{
    /// <summary>
    /// An item an NPC's bag gives or costs: its kind, its id in the table of that kind, how many,
    /// and the prefab dropped for it.
    /// </summary>
    [Serializable]
    public class NpcItem
    {
        public NpcItemType type;
        public int id;
        public int count = 1;
        public GameObject prefab;

        public JsonObject ToJson()
        {
            return new JsonObject
            {
                ["type"] = (int)type,
                ["id"] = id,
                ["count"] = count,
            };
        }
    }

    /// <summary>
    /// What an event merchant takes or gives: kind, id and count.
    /// </summary>
    [Serializable]
    public class NpcMerchandizeItem
    {
        public NpcItemType type;
        public int id;
        public int count = 1;

        public JsonObject ToJson()
        {
            return new JsonObject
            {
                ["type"] = (int)type,
                ["id"] = id,
                ["count"] = count,
            };
        }
    }
}
