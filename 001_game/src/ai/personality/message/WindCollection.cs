using System.Collections.Generic;
using UnityEngine;

namespace game.ai.personality.message
{
    /// <summary>
    /// Sums the wind of every registered unit into one vector.
    /// </summary>
    public static class WindCollection
    {
        /// <summary>
        /// This list is never created here, so it must be assigned before Add, Remove or Empty is
        /// called.
        /// </summary>
        static List<IWindUnit> s_units;
        public static Vector2 wind { get; private set; }

        public static void Add(IWindUnit unit)
        {
            s_units.Add(unit);
        }

        public static void Remove(IWindUnit unit)
        {
            s_units.Remove(unit);
        }

        public static bool Empty()
        {
            return s_units.Count == 0;
        }

        /// <summary>
        /// Recomputes the total from scratch. With no units the total is zero.
        /// </summary>
        static void tick()
        {
            Vector2 current = Vector2.zero;
            for (int i = 0; i < s_units.Count; i++)
            {
                current += s_units[i].wind;
            }

            wind = current;
        }
    }
}
