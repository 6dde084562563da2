/*
 * Serializable property definition with static lookup tables by id and by key, which Init fills
 * and the static helpers read. Except for GetMaxProperty, lookups of unknown ids or keys return
 * null, -1, "<unknown>" or false instead of throwing.
 */
using System;
using System.Collections.Generic;

namespace pure.database
{
    [Serializable]
    public class PropertyData
    {
        public const string Dodge = "dodge";
        public int id;
        public string key;
        public bool runtime;
        public bool range;

        static Dictionary<string, PropertyData> keys = new Dictionary<string, PropertyData>();
        static Dictionary<int, PropertyData> ids = new Dictionary<int, PropertyData>();

        public static void Init(IList<PropertyData> list)
        {
            // Both tables are cleared first. A repeated id or key in the list makes Dictionary.Add
            // throw partway through, leaving the tables partly filled.
            keys.Clear();
            ids.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                var data = list[i];
                ids.Add(data.id, data);
                keys.Add(data.key, data);
            }
        }

        public static PropertyData Find(string key)
        {
            if (!keys.TryGetValue(key, out PropertyData p))
            {
                return null;
            }
            return p;
        }

        public static PropertyData Find(int id)
        {
            if (!ids.TryGetValue(id, out PropertyData p))
            {
                return null;
            }
            return p;
        }

        public static int Key2Id(string key)
        {
            if (!keys.TryGetValue(key, out var entity))
            {
                return -1;
            }
            return entity.id;
        }

        public static string Id2Key(int id)
        {
            if (!ids.TryGetValue(id, out var entity))
            {
                return "<unknown>";
            }
            return entity.key;
        }

        public static bool Is(int id, string key)
        {
            if (!ids.TryGetValue(id, out var entity))
            {
                return false;
            }
            return entity.key == key;
        }

        public static bool IsRuntime(int id)
        {
            if (!ids.TryGetValue(id, out var entity))
            {
                return false;
            }
            return entity.runtime;
        }

        public static bool IsRuntime(string key)
        {
            if (!keys.TryGetValue(key, out var entity))
            {
                return false;
            }
            return entity.runtime;
        }

        public static int GetMaxProperty(int id)
        {
            // Finds the entry whose key is this property's key plus "Max"; for the key "dodge" it
            // returns the id of "dodgeMax". A missing id or a missing Max entry throws
            // KeyNotFoundException from the dictionary indexer.
            var key = ids[id].key + "Max";
            return keys[key].id;
        }
    }
}
