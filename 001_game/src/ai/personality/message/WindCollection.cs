/*
 * Keeps the registered wind units and their summed wind. The sum is recomputed only on Add and
 * Remove, so a unit whose wind changes later is not reflected until the next registration change.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game.ai.personality.message
{
    public static class WindCollection
    {
        static List<IWindUnit> s_units = new List<IWindUnit>();
        public static Vector2 wind { get; private set; }

        public static void Add(IWindUnit unit)
        {
            s_units.Add(unit);
            tick();
        }

        public static void Remove(IWindUnit unit)
        {
            s_units.Remove(unit);
            tick();
        }

        public static bool Empty()
        {
            return s_units.Count == 0;
        }

        static void tick()
        {
            Vector2 current = Vector2.zero;
            for (int i = 0; i < s_units.Count; i++)
            {
                // Units with winds (1, 0) and (0, 2) give a total wind of (1, 2).
                current += s_units[i].wind;
            }

            wind = current;
        }
    }
}
