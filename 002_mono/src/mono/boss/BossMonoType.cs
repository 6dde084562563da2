/*
 * Boss function identifiers for local and cross bosses; MONSTER_SYNC does not follow the
 * "bossfunc_" prefix pattern.
 */
namespace mono.boss
{
    public static class BossMonoType
    {
        public const string LOCAL_BOSS = "bossfunc_local";
        public const string CROSS_BOSS = "bossfunc_cross";
        public const string MONSTER_SYNC = "monster_sync";
    }
}
