/*
 * Per-category counts of full-detail and visible players, pets and monsters, plus a reconcile
 * interval and three visual tiers.
 */
namespace dorlabex.entity.impl
{
    internal struct EntityQualityBudget
    {
        public int fullPlayers;
        public int visiblePlayers;
        public int fullPets;
        public int visiblePets;
        public int fullMonsters;
        public int visibleMonsters;
        public float reconcileInterval;
    }

    internal enum EntityVisualTier
    {
        Full,
        Simplified,
        Hidden,
    }
}
