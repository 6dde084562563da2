/*
 * String keys for scene components and events, all starting with the "scene:" prefix. Because they
 * are const, each value is copied into every assembly that uses it. Changing a value therefore
 * means rebuilding those callers. Renaming a constant does not change the text that gets matched.
 */
namespace dorlabex.ai.scene
{
    public static class ExtraSceneCompType
    {
        /// <summary>
        /// The name and the value differ here: code that matches on text sees
        /// "scene:con_fieldNumber", not FIELD.
        /// </summary>
        public const string FIELD = "scene:con_fieldNumber";
        public const string PLAYOFFSETBULLET = "scene:playOffsetBullet";
        public const string SHOWHIDE_HUD = "scene:showHideHud";
        public const string REMOVE_SHADOW = "scene:removeShadow";
        public const string TOMB_STONE = "scene:tombStone";
        public const string NPC_CLOSEPANEL = "scene:npcClosePanel";
        public const string PLOT_ANNOUNCE = "scene:plotAnnounce";
        public const string PLAY_SKELETONANIMATION = "scene:playSkeletonAnimation";
        public const string OUTLINE = "scene:outline";
        public const string FALL_DEAD = "scene:falldead";
        public const string PLAYER_ENTER_REGION = "scene:player_enter_region";
        public const string PLAYER_EXIT_REGION = "scene:player_exit_region";
        /// <summary>
        /// Unlike the region pair above, this value leaves out the "player" word that the constant
        /// name carries.
        /// </summary>
        public const string PLAYER_ENTER_SECURE = "scene:enter_secure";
        public const string PLAYER_EXIT_SECURE = "scene:exit_secure";
        public const string FLY_TEXT = "scene:fly_text";
        public const string GUILD_SIEGE_COLLECT = "scene:guild_siege_collect";
        public const string ROLAND_COLLECT = "scene:roland_collect";
        public const string ENTER_BOSS_REGION = "scene:enter_boss_region";
        public const string EXIT_BOSS_REGION = "scene:exit_boss_region";
        public const string NPC_WAIT_RESURRECTION = "scene:npc_wait_resurrection";
    }
}
