/*
 * Const string identifiers for guild function kinds, one for buildings and one for bosses.
 */
namespace dorlabex.mono.guild
{
    public static class GuildMonoType
    {
        public const string GUILD_BUILDING = "guildfunc_building";
        public const string GUILD_BOSS = "guildfunc_boss";
    }
}
