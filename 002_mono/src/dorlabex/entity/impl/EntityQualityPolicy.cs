using System;

namespace dorlabex.entity.impl
{
    /// <summary>
    /// Budgets per quality profile: 0 (lowest) to 5, and -1 for a phone in emergency mode. A
    /// desktop gets the budget of the next higher profile.
    /// </summary>
    internal static class EntityQualityPolicy
    {
        // Indexed by profile + 1: emergency, then profiles 0 to 5, then the desktop step above 5.
        private static readonly int[]   s_full_players     = { 0, 2, 4, 6, 10, 15, 20, 25 };
        private static readonly int[]   s_visible_players  = { 5, 10, 15, 20, 30, 40, 50, 60 };
        private static readonly int[]   s_full_pets        = { 0, 1, 2, 4, 6, 8, 10, 12 };
        private static readonly int[]   s_visible_pets     = { 0, 2, 4, 8, 12, 16, 20, 24 };
        private static readonly int[]   s_full_monsters    = { 5, 8, 12, 16, 24, 32, 40, 48 };
        private static readonly int[]   s_visible_monsters = { 10, 16, 24, 32, 48, 64, 80, 96 };
        private static readonly float[] s_reconcile        = { 1f, 0.75f, 0.5f, 0.5f, 0.35f, 0.25f, 0.25f, 0.25f };

        public static EntityQualityBudget Resolve(int profile, bool desktop)
        {
            var i = Math.Max(-1, Math.Min(5, profile)) + 1;
            // Emergency stays emergency on every platform.
            if (desktop && i > 0)
            {
                i++;
            }

            return new EntityQualityBudget
            {
                fullPlayers       = s_full_players[i],
                visiblePlayers    = s_visible_players[i],
                fullPets          = s_full_pets[i],
                visiblePets       = s_visible_pets[i],
                fullMonsters      = s_full_monsters[i],
                visibleMonsters   = s_visible_monsters[i],
                reconcileInterval = s_reconcile[i],
            };
        }
    }
}
