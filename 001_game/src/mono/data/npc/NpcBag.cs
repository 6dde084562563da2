/*
 * Holds an NPC's drop and price configuration as two NpcItem arrays plus a loot id and word-pool
 * key, and turns it into JSON or checks it against the data tables. ToJson writes gains and costs
 * as arrays, CheckError looks each item up by its type name, and canDrop and isEmpty answer quick
 * questions about the items.
 */
using pure.database;
using pure.refactor;
using pure.utils.json;
using UnityEngine;
using XLua;

namespace game.mono.data.npc
{
    [System.Serializable]
    public class NpcBag
    {
        /// <summary>
        /// 对应装备ID
        /// </summary>
        [Excel("Loot")] 
        public int lootId;
        
        /// <summary>
        /// 战场背包特有属性
        /// </summary>
        [Excel("WordPool")]
        public int langKey = -1;

        /// <summary>
        /// 可掉落道具
        /// </summary>
        public NpcItem[] items = new NpcItem[0];

        /// <summary>
        ///  价格
        /// </summary>
        public NpcItem[] cost = new NpcItem[0];
        
        /// <summary>
        /// 道具配置中可以执行掉落
        /// </summary>
        public bool canDrop {
            // Fails on the first item that has no prefab or is of type Property; an empty array
            // yields true.
            get {
                foreach (var ni in items)
                {
                    if (ni.prefab == null)
                    {
                        return false;
                    }
                    if (ni.type == NpcItemType.Property)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool isEmpty
        {
            get
            {
                return items == null || items.Length == 0;
            }
        }

        [BlackList]
        public JsonObject ToJson()
        {
            JsonObject _ret = new JsonObject
            {
                ["langKey"] = langKey,
                ["lootId"] = lootId
            };
            JsonObject _json = _ret;
            JsonArray _items = new JsonArray();
            // Each gain gets a one-bit mask from its index, so items 0, 1 and 3 carry masks 1, 2
            // and 8.
            for (int i = 0; i < items.Length; ++i)
            {
                var _tmp = items[i].ToJson();
                _tmp["mask"] = 1 << i;
                _items[i] = _tmp;
            }

            // The gain and cost keys are left out entirely when their arrays are empty.
            if (_items.Count > 0)
            {
                _json["gain"] = _items;
            }

            _items = new JsonArray();
            for (int i = 0; i < cost.Length; ++i)
            {
                _items[i] = cost[i].ToJson();
            }

            if (_items.Count > 0)
            {
                _json["cost"] = _items;
            }

            return _ret;
        }

        [BlackList]
        public bool CheckError()
        {
            // Returns true, meaning an error, as soon as any cost or gain id is missing from the
            // table named after its NpcItemType; false means every entry was found.
            foreach (var ni in cost)
            {
                var _field = DataManager.SelectOne<int>(ni.type.ToString(), ni.id);
                if (_field == null)
                {
                    return true;
                }
            }
            foreach (var ni in items)
            {
                var _field = DataManager.SelectOne<int>(ni.type.ToString(), ni.id);
                if (_field == null)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
