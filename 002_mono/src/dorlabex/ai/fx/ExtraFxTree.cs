/*
 * String identifiers for two effect-tree entries: a skill name and a career check.
 */
namespace dorlabex.ai.fx
{
    public static class ExtraFxTree
    {
        public const string SKILL_NAME = "fx:player_skll_name";

        public const string CHECK_CAREER = "fx:check_career";
    }
}
