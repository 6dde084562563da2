/*
 * String identifiers for AI action types. The client-side auto-fight steps share the client:
 * prefix and the pet steps share the pet: prefix. The init steps begin with ai, and the search and
 * robot entries use a double-colon form.
 */
using UnityEngine;
using game.ai.machine.vo;
using game.ai.entity;
using game.physic;
using pure.behavior;
using pure.database.tree;
using pure.utils.memory;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.ticker;
using game.lua;
using game.mono.range;
using pure.utils.mathTools;

using dorlabex.ai.entity;
namespace dorlabex.ai.entity{
    public static class MuAIActionType
    {
        /// <summary>
        /// Init identifiers carry no colon prefix and start with ai.
        /// </summary>
        public const string INIT_SEQUENCE_CHILD = "aiInitSequenceChildRenderer";

        public const string INIT_CIRCLE_SHADOW = "aiInitCircleShadow";

        public const string SEARCH_FIGHT_TARGET = "mhgd::ai::searchFightTarget";

        /// <summary>
        /// The constant name and its value differ; the value is aiAddIgnorePetAux, so match on the
        /// value.
        /// </summary>
        public const string ADD_VISIBILITY_AUX = "aiAddIgnorePetAux";

        public const string FIGHT_ROBOT = "robot::fightRobot";

        public const string AUTO_SEARCH_DROP = "client:autoSearchDrop";

        public const string AUTO_PICK_DROP = "client:autoPickDrop";

        public const string AUTO_BACK_CENTER = "client:autoBackCenter";

        public const string AUTO_SEARCH_TARGET = "client:autoSearchTarget";

        public const string AUTO_SPECIFIC = "client:autoSpecific";

        public const string GET_AUTO_SKILL = "client:getAutoSkill";

        public const string AUTO_PIN_CENTER = "client:pinAutoCenter";

        /// <summary>
        /// Both chase identifiers use the client: prefix; the pet chase has its own identifier
        /// under pet:.
        /// </summary>
        public const string AUTO_CHASE = "client:autoChase";

        public const string SKILL_CHASE = "client:skillChase";

        public const string DISPLAY_AUTO_RANGE = "client:displayAutoRange";

        public const string PET_HAS_TARGET = "pet:petHasTarget";

        public const string PET_AUTO_SKILL = "pet:autoSkill";

        public const string PET_CHASE_TARGET = "pet:chaseTarget";

        public const string INIT_MAP_ICON = "aiInitMapIcon";

        public const string INIT_HUD_LABEL = "aiInitHudLabel";

        public const string INIT_MONSTERSYNC_MAPICON = "aiInitMonsterSyncMapIcon";
    }
}
