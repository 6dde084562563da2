/*
 * Serializable currency display data (sprite, color, name) with a static table keyed by type,
 * which Init fills and TryGet reads.
 */
using System;
using System.Collections.Generic;
using u3d = UnityEngine;


namespace pure.database
{
    [Serializable]
    public class CurrencyTheme
    {
        public int type;
        public string name;
        public string key;
        public u3d.Sprite sprite;
        public u3d.Color color;
        static Dictionary<int, CurrencyTheme> pool = new Dictionary<int, CurrencyTheme>();

        public static void Init(CurrencyTheme[] currency)
        {
            // The table is cleared first; a repeated type in the array makes Dictionary.Add throw.
            pool.Clear();
            for (int i = 0; i < currency.Length; i++)
            {
                var c = currency[i];
                pool.Add(c.type, c);
            }
        }

        public static bool TryGet(int type,out CurrencyTheme theme)
        {
            return pool.TryGetValue(type, out theme);
        }
    }
}
