namespace game.ai.entity
{
    /// <summary>
    /// Bit tests on the entity flag sets.
    /// </summary>
    public static class FlagExtensions
    {
        /// <summary>
        /// Whether every bit of bit is set in value.
        /// </summary>
        public static bool ContainsBit(this TerrainLayer value, TerrainLayer bit)
        {
            return (value & bit) == bit;
        }

        public static bool ContainsBit(this EntityType value, EntityType bit)
        {
            return (value & bit) == bit;
        }
    }
}
