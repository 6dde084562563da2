/*
 * Named constants for layer indices, plus a name table that LayerNames lays out by index. The
 * constants are indices, not masks, so a Unity layer-mask bit for any of them is 1 << value.
 * LayerNames has 32 entries, one for each Unity layer slot from 0 to 31, so LayerNames[Npc] is
 * "Npc". Indices 0 to 7 all read "System". Slots with no name of their own hold empty strings.
 */
using pure.lua;
using pure.utils.debug;
using UnityEngine;

namespace pure.physic
{
    public static class LayerType
    {
        /// <summary>
        /// Default (0), Water (4) and UI (5) have no entries of their own in LayerNames; those
        /// slots read "System".
        /// </summary>
        public const int Default     = 0;
        public const int Water       = 4;
        public const int UI          = 5;
        public const int Terrain     = 8;
        public const int Skybox      = 9;
        public const int Base3D      = 10;
        public const int BaseLayer   = 11;
        public const int Npc         = 15;
        public const int Player      = 16;
        public const int SceneFx     = 17;
        public const int FightFx     = 18;
        public const int Sky         = 19;
        public const int SceneHud    = 20;

        /// <summary>
        /// These three sit in consecutive slots 22, 23 and 24. Slot 21 between SceneHud and these
        /// is unnamed.
        /// </summary>
        public const int UISceneBackground  = 22;
        public const int UISpace            = 23;
        public const int UIAboveSpace       = 24;
        /// <summary>
        /// The last two slots, 30 and 31, are the top of Unity's 32-layer range, so no constant can
        /// sit above Collide.
        /// </summary>
        public const int UnSelectable       = 30;
        public const int Collide            = 31;

        /// <summary>
        /// The array is laid out by layer index, so inserting or removing an entry shifts every
        /// later name off its constant. Each constant above must equal the position of its string
        /// here, and the array must keep exactly 32 entries.
        /// </summary>
        public static readonly string[] LayerNames = new string[]
                                                     {
                                                         "System",
                                                         "System",
                                                         "System",
                                                         "System",
                                                         "System",
                                                         "System",
                                                         "System",
                                                         "System",
                                                         "Terrain",
                                                         "Skybox",
                                                         "Base3D", //10
                                                         "BaseLayer",
                                                         "",
                                                         "",
                                                         "",
                                                         "Npc",   //15
                                                         "Player",
                                                         "SceneFx",
                                                         "FightFx",
                                                         "Sky",  //19
                                                         "SceneHud",  //20
                                                         "",
                                                         "UISceneBackground",
                                                         "UISpace",
                                                         "UIAboveSpace",  //24

                                                         "",
                                                         "",
                                                         "",
                                                         "",
                                                         "",
                                                         "UnSelectable",
                                                         "Collide"


                                                     };
    }
}
