/*
 * Identifiers for battle-field kinds, each a const string with a "battle:" prefix. Because they
 * are const, each value is compiled into every assembly that references it, so changing one means
 * rebuilding those callers. The imperial fortress has two keys: one for the battle itself and one
 * for its region.
 */
namespace dorlabex.server
{
    public static class ServerMonoType
    {
        public const string BATTLE_FIELD_DEVIL_SQUARE = "battle:devil_square";
        public const string BATTLE_FIELD_BLOOD_CASTLE = "battle:blood_castle";
        public const string BATTLE_FIELD_IMPERIAL_FORTRESS = "battle:imperial_fortress";
        public const string BATTLE_FIELD_CHAOS_FORTRESS = "battle:chaos_fortress";
        public const string BATTLE_FIELD_IMPERIAL_FORTRESS_REGION = "battle:imperial_fortress_region";
        public const string BATTLE_FIELD_ROLAND = "battle:roland";
        public const string BATTLE_FIELD_ARENA = "battle:arena";
        public const string BATTLE_FIELD_ARENA_3V3 = "battle:arena3v3";
        public const string BATTLE_GUILD_SIEGE = "battle:guild_siege";
        public const string BATTLE_FIELD_HERO_BRAWLING = "battle:hero_barwling";
        public const string BATTLE_FIELD_ESCORT = "battle:escort";
    }
}
