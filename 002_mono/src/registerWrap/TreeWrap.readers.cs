/*
 * Rebuilds tree nodes from a byte stream. Each private static method casts the given TreeCore to
 * one concrete node type and assigns that node's fields straight from the IByteReader, in a fixed
 * order that the bytes must follow exactly. Bools, ints and floats come from the reader itself.
 * Vectors and colors go through ByteArrayTools with the reader alone, while strings, arrays and
 * nested objects also receive the string list sp. All methods share the same three-parameter
 * shape, so any of them fits one delegate type. No method keeps state between calls; the only
 * thing they share is the reader position, which every read advances.
 */
using System.Collections.Generic;
using pure.refactor.serialize;

namespace registerWrap {
    public partial class TreeWrap {
        /// <summary>
        /// Reads six values in the order enabled, body, bone, prefab, offset, removeAsExit. The
        /// three strings are read with sp, while the Vec3 offset needs only the reader.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_addprefab_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            // The cast runs before any read, so a tree of another type throws InvalidCastException
            // with the reader position untouched; every reader below follows the same pattern.
            var o = (game.ai.scenetree.SceneAct_AddPrefab)tree;
            // Every reader in this class begins with the enabled flag, so each node layout opens
            // with the same kind of value whatever the node type.
            o.enabled = ba.ReadBool();
            o.body = ByteArrayTools.ReadString(ba, sp);
            o.bone = ByteArrayTools.ReadString(ba, sp);
            o.prefab = ByteArrayTools.ReadString(ba, sp);
            // ReadVec3 takes no sp, so the vector is stored inline in the stream rather than
            // resolved through the string list.
            o.offset = ByteArrayTools.ReadVec3(ba);
            o.removeAsExit = ba.ReadBool();
        }

        /// <summary>
        /// Reads the animation node. The enum values (action type, parameter type and animator
        /// part) arrive as plain ints and are cast; C# does not check such casts, so a stored 2
        /// becomes (AnimatorActionType)2 whether or not that member exists.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_animation_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_Animation)tree;
            o.enabled = ba.ReadBool();
            o.actionType = (pure.utils.animation.AnimatorActionType)ba.ReadInt();
            o.anim = ba.ReadInt();
            // paramName is read with ReadInt, not ReadString, so it takes no entry from sp even
            // though its name suggests text.
            o.paramName = ba.ReadInt();
            o.paramType = (UnityEngine.AnimatorControllerParameterType)ba.ReadInt();
            o.paramValue = ba.ReadFloat();
            o.animPart = (pure.utils.animation.AnimatorPart)ba.ReadInt();
            o.bone = ByteArrayTools.ReadString(ba, sp);
            o.duration = ba.ReadFloat();
            // forHost is the last value, so everything before it must match the stream exactly for
            // this flag to land right.
            o.forHost = ba.ReadBool();
        }

        /// <summary>
        /// Mixes several kinds of reads: langKey and size are ints, duration and weight are floats,
        /// and color comes from ReadColor. The strings prefab, source and audio are then read with
        /// sp in that order, ahead of the trailing forHost and heroId.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_bubble_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_Bubble)tree;
            o.enabled = ba.ReadBool();
            o.langKey = ba.ReadInt();
            o.duration = ba.ReadFloat();
            o.weight = ba.ReadFloat();
            // ReadColor receives only the reader, so the color is inline data and does not depend
            // on sp.
            o.color = ByteArrayTools.ReadColor(ba);
            o.size = ba.ReadInt();
            o.prefab = ByteArrayTools.ReadString(ba, sp);
            o.source = ByteArrayTools.ReadString(ba, sp);
            o.audio = ByteArrayTools.ReadString(ba, sp);
            o.forHost = ba.ReadBool();
            o.heroId = ba.ReadInt();
        }

        /// <summary>
        /// Only two values are stored: the flag and the machine string read with sp.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_changecpx_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_ChangeCpx)tree;
            o.enabled = ba.ReadBool();
            o.machine = ByteArrayTools.ReadString(ba, sp);
        }

        /// <summary>
        /// target is a nested TargetObject read by the generic ByteArrayTools.Read with sp. Its
        /// whole layout is consumed before clear and machine, so any change to how a TargetObject
        /// is read shifts both fields that follow.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_changesummoner_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_ChangeSummoner)tree;
            o.enabled = ba.ReadBool();
            o.target = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
            o.clear = ba.ReadBool();
            o.machine = ByteArrayTools.ReadString(ba, sp);
        }

        /// <summary>
        /// maxAngle is read as an int, not a float, so in this layout the angle is a whole number
        /// after the float duration.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_deadanim_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_DeadAnim)tree;
            o.enabled = ba.ReadBool();
            o.duration = ba.ReadFloat();
            o.maxAngle = ba.ReadInt();
        }

        /// <summary>
        /// After the int skill id and the float interval, orientRange is a Vec2 read without sp.
        /// The isOrientOffset flag and an int loop count close the layout.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_fight_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_Fight)tree;
            o.enabled = ba.ReadBool();
            o.skillId = ba.ReadInt();
            o.interval = ba.ReadFloat();
            o.orientRange = ByteArrayTools.ReadVec2(ba);
            o.isOrientOffset = ba.ReadBool();
            o.loops = ba.ReadInt();
        }

        /// <summary>
        /// Reads a nested TargetObject, then runMode as an int cast to RunMode, then forHost. The
        /// cast accepts any int, including one RunMode does not define.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_lookat_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_LookAt)tree;
            o.enabled = ba.ReadBool();
            o.targetObj = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
            o.runMode = (pure.behavior.RunMode)ba.ReadInt();
            o.forHost = ba.ReadBool();
        }

        /// <summary>
        /// The layout is enabled, the prefab string, floats interval and duration, the int loops
        /// and the float distance. Reading these in another order would assign bytes meant for one
        /// field to another rather than raise an error.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_playbullet_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_PlayBullet)tree;
            o.enabled = ba.ReadBool();
            o.prefab = ByteArrayTools.ReadString(ba, sp);
            o.interval = ba.ReadFloat();
            o.duration = ba.ReadFloat();
            o.loops = ba.ReadInt();
            o.distance = ba.ReadFloat();
        }

        /// <summary>
        /// distanceRange and orientRange are two Vec2 reads back to back. Because they have the
        /// same shape, swapping them would not disturb later fields but would silently exchange the
        /// two ranges.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_playfx_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_PlayFx)tree;
            o.enabled = ba.ReadBool();
            o.fx = ByteArrayTools.ReadString(ba, sp);
            o.interval = ba.ReadFloat();
            o.distanceRange = ByteArrayTools.ReadVec2(ba);
            o.orientRange = ByteArrayTools.ReadVec2(ba);
            o.isOrientOffset = ba.ReadBool();
            o.loops = ba.ReadInt();
        }

        /// <summary>
        /// Only the flag and the int plot id.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_playplot_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_PlayPlot)tree;
            o.enabled = ba.ReadBool();
            o.plot = ba.ReadInt();
        }

        /// <summary>
        /// childName is the only string and is read with sp; the active flag is read after it.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_setchildactive_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_SetChildActive)tree;
            o.enabled = ba.ReadBool();
            o.childName = ByteArrayTools.ReadString(ba, sp);
            o.active = ba.ReadBool();
        }

        /// <summary>
        /// Reads nothing but the flag and one nested TargetObject, so the length of this node in
        /// the stream depends entirely on how a TargetObject is stored.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_setfxtarget_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_SetFxTarget)tree;
            o.enabled = ba.ReadBool();
            o.targetObj = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
        }

        /// <summary>
        /// Unlike the SetChildActive reader, target here is an int, so nothing is taken through sp.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_setgameobjectactive_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_SetGameObjectActive)tree;
            o.enabled = ba.ReadBool();
            o.target = ba.ReadInt();
            o.active = ba.ReadBool();
        }

        /// <summary>
        /// navId and path are ints and dir is cast to NavDirection. The Jump reader further down
        /// has the same four-value layout but casts dir to NavJumpDir.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_setjumppath_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_SetJumpPath)tree;
            o.enabled = ba.ReadBool();
            o.navId = ba.ReadInt();
            o.path = ba.ReadInt();
            o.dir = (pure.physic.NavDirection)ba.ReadInt();
        }

        /// <summary>
        /// Two bools in a row: the enabled flag, then value.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_setocclusion_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_SetOcclusion)tree;
            o.enabled = ba.ReadBool();
            o.value = ba.ReadBool();
        }

        /// <summary>
        /// weather is an int id, mode is an int cast to the UpdateMode enum nested in
        /// WeatherManager_Dll, and index is a trailing int.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_setweather_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_SetWeather)tree;
            o.enabled = ba.ReadBool();
            o.weather = ba.ReadInt();
            o.mode = (game.mono.fx.WeatherManager_Dll.UpdateMode)ba.ReadInt();
            o.index = ba.ReadInt();
        }

        /// <summary>
        /// play is read before sound, so in this layout the flag comes before the int id.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_sound_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_Sound)tree;
            o.enabled = ba.ReadBool();
            o.play = ba.ReadBool();
            o.sound = ba.ReadInt();
        }

        /// <summary>
        /// asset and soundPart are both strings read with sp, in that order.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_soundsource_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_SoundSource)tree;
            o.enabled = ba.ReadBool();
            o.asset = ByteArrayTools.ReadString(ba, sp);
            o.soundPart = ByteArrayTools.ReadString(ba, sp);
        }

        /// <summary>
        /// Reads the sound id, wrapMode and easeType cast to the tween enums, then volumn, loops
        /// and duration. The GroundColor reader and the Orient, Path, Position and Scale tween
        /// readers read duration first; here it is the final value.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_soundvolumn_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_SoundVolumn)tree;
            o.enabled = ba.ReadBool();
            o.sound = ba.ReadInt();
            o.wrapMode = (pure.utils.tween.TweenWrapMode)ba.ReadInt();
            o.easeType = (pure.utils.tween.EaseType)ba.ReadInt();
            // volumn is a float between easeType and loops, so it sits between two int reads.
            o.volumn = ba.ReadFloat();
            o.loops = ba.ReadInt();
            o.duration = ba.ReadFloat();
        }

        /// <summary>
        /// order is an int cast to SpeakOrder, and interval is read as a Vec2 rather than a single
        /// float.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_speakbasic_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_SpeakBasic)tree;
            o.enabled = ba.ReadBool();
            o.order = (game.ai.scenetree.SpeakOrder)ba.ReadInt();
            o.interval = ByteArrayTools.ReadVec2(ba);
        }

        /// <summary>
        /// The flag and one panel string read with sp.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_speakpanel_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_SpeakPanel)tree;
            o.enabled = ba.ReadBool();
            o.panel = ByteArrayTools.ReadString(ba, sp);
        }

        /// <summary>
        /// The flag and an int station id.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_stationactivate_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_StationActivate)tree;
            o.enabled = ba.ReadBool();
            o.station = ba.ReadInt();
        }

        /// <summary>
        /// Starts like the StationActivate reader, then reads a panel string with sp.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_stationpanel_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_StationPanel)tree;
            o.enabled = ba.ReadBool();
            o.station = ba.ReadInt();
            o.panel = ByteArrayTools.ReadString(ba, sp);
        }

        /// <summary>
        /// An int teleport id followed by the active flag.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_teleportactive_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_TeleportActive)tree;
            o.enabled = ba.ReadBool();
            o.teleport = ba.ReadInt();
            o.active = ba.ReadBool();
        }

        /// <summary>
        /// One float follows the flag and is stored in ceoff.
        /// </summary>
        private static void __game_ai_scenetree_scenebuff_speed_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneBuff_Speed)tree;
            o.enabled = ba.ReadBool();
            o.ceoff = ba.ReadFloat();
        }

        /// <summary>
        /// One float follows the flag and is stored in elaticity.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_camelacticity_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_CamElacticity)tree;
            o.enabled = ba.ReadBool();
            o.elaticity = ba.ReadFloat();
        }

        /// <summary>
        /// lockCam is a second bool read directly after enabled.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_camlock_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_CamLock)tree;
            o.enabled = ba.ReadBool();
            o.lockCam = ba.ReadBool();
        }

        /// <summary>
        /// size and duration are both floats, read in that order. Being the same type, a swapped
        /// order in the stream would only exchange their values.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_camorthsize_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_CamOrthSize)tree;
            o.enabled = ba.ReadBool();
            o.size = ba.ReadFloat();
            o.duration = ba.ReadFloat();
        }

        /// <summary>
        /// from and to are two nested TargetObject reads in sequence, each using the same reader
        /// and sp. The percent and duration floats, ease cast to EaseType and the startFromCurrent
        /// flag close the layout.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_camtween_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_CamTween)tree;
            o.enabled = ba.ReadBool();
            o.from = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
            o.to = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
            o.percent = ba.ReadFloat();
            o.duration = ba.ReadFloat();
            o.ease = (pure.utils.tween.EaseType)ba.ReadInt();
            o.startFromCurrent = ba.ReadBool();
        }

        /// <summary>
        /// mode is cast to ActionMode, the same enum used by the ChangeMode and IsMode readers, and
        /// is followed by the bool value.
        /// </summary>
        private static void __game_ai_scenetree_scenecon_actionmode_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneCon_ActionMode)tree;
            o.enabled = ba.ReadBool();
            o.mode = (game.mono.data.ActionMode)ba.ReadInt();
            o.value = ba.ReadBool();
        }

        /// <summary>
        /// The flag and an int careerId.
        /// </summary>
        private static void __game_ai_scenetree_scenecon_career_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneCon_Career)tree;
            o.enabled = ba.ReadBool();
            o.careerId = ba.ReadInt();
        }

        /// <summary>
        /// The float threshold is read before the nested target, then compare as an int cast to
        /// ValueCompareType, then the untilSuccess flag.
        /// </summary>
        private static void __game_ai_scenetree_scenecon_distancecompare_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneCon_DistanceCompare)tree;
            o.enabled = ba.ReadBool();
            o.threshold = ba.ReadFloat();
            o.targetObj = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
            o.compare = (pure.utils.enumeration.ValueCompareType)ba.ReadInt();
            o.untilSuccess = ba.ReadBool();
        }

        /// <summary>
        /// One int cast to Gender; no range check is done on it.
        /// </summary>
        private static void __game_ai_scenetree_scenecon_gender_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneCon_Gender)tree;
            o.enabled = ba.ReadBool();
            o.gender = (game.ai.entity.Gender)ba.ReadInt();
        }

        /// <summary>
        /// Four of the six values after enabled are bools. Here compare is a bool, unlike the
        /// ValueCompareType compare of the DistanceCompare and HasThing readers. missionStatus is
        /// an int cast to MissionStatus, placed between compare and the three trailing flags.
        /// </summary>
        private static void __game_ai_scenetree_scenecon_hasmission_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneCon_HasMission)tree;
            o.enabled = ba.ReadBool();
            o.missionId = ba.ReadInt();
            o.compare = ba.ReadBool();
            o.missionStatus = (game.lua.MissionStatus)ba.ReadInt();
            o.untilSuccess = ba.ReadBool();
            o.debug = ba.ReadBool();
            o.useDebug = ba.ReadBool();
        }

        /// <summary>
        /// An int sceneId followed by two flags, compare and debug.
        /// </summary>
        private static void __game_ai_scenetree_scenecon_hasscene_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneCon_HasScene)tree;
            o.enabled = ba.ReadBool();
            o.sceneId = ba.ReadInt();
            o.compare = ba.ReadBool();
            o.debug = ba.ReadBool();
        }

        /// <summary>
        /// The order is station, untilSuccess, compare, debug, debugValue. In this layout
        /// untilSuccess comes before compare, so lines copied between the condition readers must
        /// keep each reader's own order.
        /// </summary>
        private static void __game_ai_scenetree_scenecon_hasstation_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneCon_HasStation)tree;
            o.enabled = ba.ReadBool();
            o.station = ba.ReadInt();
            o.untilSuccess = ba.ReadBool();
            o.compare = ba.ReadBool();
            o.debug = ba.ReadBool();
            o.debugValue = ba.ReadBool();
        }

        /// <summary>
        /// source is a string read with sp, followed by the int sourceId. compare is cast to
        /// ValueCompareType and value is a float, ahead of the debug flag.
        /// </summary>
        private static void __game_ai_scenetree_scenecon_hasthing_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneCon_HasThing)tree;
            o.enabled = ba.ReadBool();
            o.source = ByteArrayTools.ReadString(ba, sp);
            o.sourceId = ba.ReadInt();
            o.compare = (pure.utils.enumeration.ValueCompareType)ba.ReadInt();
            o.value = ba.ReadFloat();
            o.debug = ba.ReadBool();
        }

        /// <summary>
        /// The flag and an int heroId.
        /// </summary>
        private static void __game_ai_scenetree_scenecon_hero_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneCon_Hero)tree;
            o.enabled = ba.ReadBool();
            o.heroId = ba.ReadInt();
        }

        /// <summary>
        /// forHost is read right after enabled and before the int layer; value and untilSuccess are
        /// trailing bools.
        /// </summary>
        private static void __game_ai_scenetree_scenecon_navlayercheck_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneCon_NavLayerCheck)tree;
            o.enabled = ba.ReadBool();
            o.forHost = ba.ReadBool();
            o.layer = ba.ReadInt();
            o.value = ba.ReadBool();
            o.untilSuccess = ba.ReadBool();
        }

        /// <summary>
        /// forHost comes first, then list as an int array, then index.
        /// </summary>
        private static void __game_ai_scenetree_scenecon_neareatobj_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneCon_NeareatObj)tree;
            o.enabled = ba.ReadBool();
            o.forHost = ba.ReadBool();
            // The element reader calls b.ReadInt() and ignores its s argument, because int
            // elements need no string list. How the element count is stored is decided inside
            // ReadArray.
            o.list = ByteArrayTools.ReadArray(ba, sp, (b, s) => b.ReadInt());
            // index is read only after the whole array has been consumed, so a wrong element count
            // in the stream would shift it.
            o.index = ba.ReadInt();
        }

        /// <summary>
        /// compare is read before count, so the comparison kind comes ahead of the int it applies
        /// to.
        /// </summary>
        private static void __game_ai_scenetree_scenecon_npcenteridlecount_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneCon_NpcEnterIdleCount)tree;
            o.enabled = ba.ReadBool();
            o.compare = (pure.utils.enumeration.ValueCompareType)ba.ReadInt();
            o.count = ba.ReadInt();
        }

        /// <summary>
        /// Four ReadInt calls come in a row before the float: sourceType, target, property and
        /// compare. Only their order tells them apart, so a misordered stream would load without
        /// error. value, isPercent, debug and useDebug follow.
        /// </summary>
        private static void __game_ai_scenetree_scenecon_property_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneCon_Property)tree;
            o.enabled = ba.ReadBool();
            o.sourceType = (pure.utils.enumeration.PropertySource)ba.ReadInt();
            o.target = (game.ai.entity.TargetType)ba.ReadInt();
            o.property = ba.ReadInt();
            o.compare = (pure.utils.enumeration.ValueCompareType)ba.ReadInt();
            o.value = ba.ReadFloat();
            o.isPercent = ba.ReadBool();
            o.debug = ba.ReadBool();
            o.useDebug = ba.ReadBool();
        }

        /// <summary>
        /// The flag and an int plant id.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_collideplant_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_CollidePlant)tree;
            o.enabled = ba.ReadBool();
            o.plant = ba.ReadInt();
        }

        /// <summary>
        /// A float duration, then the show flag.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_dissovle_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_Dissovle)tree;
            o.enabled = ba.ReadBool();
            o.duration = ba.ReadFloat();
            o.show = ba.ReadBool();
        }

        /// <summary>
        /// duration comes first, then the wrapMode and easeType casts, ground and loops as ints,
        /// and finally color from ReadColor without sp.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_groundcolor_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_GroundColor)tree;
            o.enabled = ba.ReadBool();
            o.duration = ba.ReadFloat();
            o.wrapMode = (pure.utils.tween.TweenWrapMode)ba.ReadInt();
            o.easeType = (pure.utils.tween.EaseType)ba.ReadInt();
            o.ground = ba.ReadInt();
            o.loops = ba.ReadInt();
            o.color = ByteArrayTools.ReadColor(ba);
        }

        /// <summary>
        /// A prefab string read with sp, then a float duration.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_setfooteffect_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_SetFootEffect)tree;
            o.enabled = ba.ReadBool();
            o.prefab = ByteArrayTools.ReadString(ba, sp);
            o.duration = ba.ReadFloat();
        }

        /// <summary>
        /// The layout is the same as the SetScratch reader below: a prefab string, then the
        /// autoDispose flag.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_setfootprint_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_SetFootPrint)tree;
            o.enabled = ba.ReadBool();
            o.prefab = ByteArrayTools.ReadString(ba, sp);
            o.autoDispose = ba.ReadBool();
        }

        /// <summary>
        /// The bytes would fit a SetFootPrint node too, but the cast here accepts only SetScratch,
        /// so a tree of the other type throws.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_setscratch_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_SetScratch)tree;
            o.enabled = ba.ReadBool();
            o.prefab = ByteArrayTools.ReadString(ba, sp);
            o.autoDispose = ba.ReadBool();
        }

        /// <summary>
        /// A second bool, value, follows the flag.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_setshadow_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_SetShadow)tree;
            o.enabled = ba.ReadBool();
            o.value = ba.ReadBool();
        }

        /// <summary>
        /// camera is an int, followed by the tween fields duration, wrapMode, easeType and loops.
        /// </summary>
        private static void __game_ai_scenetree_scenefx_colormatrix_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneFx_ColorMatrix)tree;
            o.enabled = ba.ReadBool();
            o.camera = ba.ReadInt();
            o.duration = ba.ReadFloat();
            o.wrapMode = (pure.utils.tween.TweenWrapMode)ba.ReadInt();
            o.easeType = (pure.utils.tween.EaseType)ba.ReadInt();
            o.loops = ba.ReadInt();
            // color is not read with ReadColor but as a nested ColorMatrix object through the
            // generic Read with sp, so its size in the stream is whatever that read consumes for a
            // ColorMatrix.
            o.color = ByteArrayTools.Read<pure.utils.color.ColorMatrix>(ba, sp);
        }

        /// <summary>
        /// Reads the layer int, duration float, easeType cast and activeAtEnd flag, then value as a
        /// Vec2 at the end.
        /// </summary>
        private static void __game_ai_scenetree_scenefx_dispertile_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneFx_DisperTile)tree;
            o.enabled = ba.ReadBool();
            o.layer = ba.ReadInt();
            o.duration = ba.ReadFloat();
            o.easeType = (pure.utils.tween.EaseType)ba.ReadInt();
            o.activeAtEnd = ba.ReadBool();
            o.value = ByteArrayTools.ReadVec2(ba);
        }

        /// <summary>
        /// After the nested target and float duration, curve is an int, range a Vec2 and count an
        /// int. wrap is the only tween enum in this layout and comes last.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_curvemove_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_CurveMove)tree;
            o.enabled = ba.ReadBool();
            o.target = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
            o.duration = ba.ReadFloat();
            o.curve = ba.ReadInt();
            o.range = ByteArrayTools.ReadVec2(ba);
            o.count = ba.ReadInt();
            o.wrap = (pure.utils.tween.TweenWrapMode)ba.ReadInt();
        }

        /// <summary>
        /// useModelSpeed sits between distance and speed. speed is read whatever that flag holds,
        /// because every value is always present in the stream; forceXAxis ends the layout.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_gototarget_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_GotoTarget)tree;
            o.enabled = ba.ReadBool();
            o.targetObj = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
            o.distance = ba.ReadFloat();
            o.useModelSpeed = ba.ReadBool();
            o.speed = ba.ReadFloat();
            o.threshold = ba.ReadFloat();
            o.forceXAxis = ba.ReadBool();
        }

        /// <summary>
        /// Same four-value shape as the SetJumpPath reader, but dir is cast to NavJumpDir.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_jump_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_Jump)tree;
            o.enabled = ba.ReadBool();
            o.navId = ba.ReadInt();
            o.path = ba.ReadInt();
            o.dir = (pure.physic.NavJumpDir)ba.ReadInt();
        }

        /// <summary>
        /// Reads three nested TargetObject values, runner, src and dst, with a Vec3 read right
        /// after src (srcOffset) and right after dst (dstOffset). Then come speed, useSelfSpeed,
        /// threshold, orient cast to OrientMode, and keepFollow.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_linearchase_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_LinearChase)tree;
            o.enabled = ba.ReadBool();
            o.runner = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
            o.src = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
            // Each TargetObject read must stop exactly where its offset vector starts, because
            // nothing in the stream marks the boundary.
            o.srcOffset = ByteArrayTools.ReadVec3(ba);
            o.dst = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
            o.dstOffset = ByteArrayTools.ReadVec3(ba);
            o.speed = ba.ReadFloat();
            o.useSelfSpeed = ba.ReadBool();
            o.threshold = ba.ReadFloat();
            o.orient = (game.ai.entity.OrientMode)ba.ReadInt();
            o.keepFollow = ba.ReadBool();
        }

        /// <summary>
        /// Nine values follow enabled, all read unconditionally: path, speed, forHost,
        /// useModelSpeed, wrapMode, interval, loops, useRvo and resumeInterval.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_path_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_Path)tree;
            o.enabled = ba.ReadBool();
            o.path = ba.ReadInt();
            o.speed = ba.ReadFloat();
            o.forHost = ba.ReadBool();
            o.useModelSpeed = ba.ReadBool();
            o.wrapMode = (pure.utils.tween.TweenWrapMode)ba.ReadInt();
            o.interval = ba.ReadFloat();
            o.loops = ba.ReadInt();
            o.useRvo = ba.ReadBool();
            o.resumeInterval = ba.ReadFloat();
        }

        /// <summary>
        /// An int location, then the forHost flag.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_position_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_Position)tree;
            o.enabled = ba.ReadBool();
            o.location = ba.ReadInt();
            o.forHost = ba.ReadBool();
        }

        /// <summary>
        /// start and end are two ReadColor calls in sequence. easeType is read before wrapMode
        /// here, the reverse of every other reader in this file that reads both.
        /// </summary>
        private static void __game_ai_scenetree_scenetween_color_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneTween_Color)tree;
            o.enabled = ba.ReadBool();
            o.target = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
            o.start = ByteArrayTools.ReadColor(ba);
            o.end = ByteArrayTools.ReadColor(ba);
            // Swapping this cast with the next line would not change the stream position, since
            // both are ReadInt calls, but it would exchange the two enum values.
            o.easeType = (pure.utils.tween.EaseType)ba.ReadInt();
            o.wrapMode = (pure.utils.tween.TweenWrapMode)ba.ReadInt();
            o.loops = ba.ReadInt();
            o.duration = ba.ReadFloat();
        }

        /// <summary>
        /// The target TargetObject comes first, then duration, wrapMode, easeType and loops, and
        /// the two trailing flags forHost and instant.
        /// </summary>
        private static void __game_ai_scenetree_scenetween_lookat_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneTween_LookAt)tree;
            o.enabled = ba.ReadBool();
            o.target = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
            o.duration = ba.ReadFloat();
            o.wrapMode = (pure.utils.tween.TweenWrapMode)ba.ReadInt();
            o.easeType = (pure.utils.tween.EaseType)ba.ReadInt();
            o.loops = ba.ReadInt();
            o.forHost = ba.ReadBool();
            o.instant = ba.ReadBool();
        }

        /// <summary>
        /// orient is a float read between easeType and loops. Three flags end the layout: forHost,
        /// isOffset and instant.
        /// </summary>
        private static void __game_ai_scenetree_scenetween_orient_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneTween_Orient)tree;
            o.enabled = ba.ReadBool();
            o.duration = ba.ReadFloat();
            o.wrapMode = (pure.utils.tween.TweenWrapMode)ba.ReadInt();
            o.easeType = (pure.utils.tween.EaseType)ba.ReadInt();
            o.orient = ba.ReadFloat();
            o.loops = ba.ReadInt();
            o.forHost = ba.ReadBool();
            o.isOffset = ba.ReadBool();
            o.instant = ba.ReadBool();
        }

        /// <summary>
        /// direction is cast to DirectionMode, the enum the FightWander reader also uses, and
        /// pathType to EasePathType. Both are read before the forHost and head2Tail flags.
        /// </summary>
        private static void __game_ai_scenetree_scenetween_path_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneTween_Path)tree;
            o.enabled = ba.ReadBool();
            o.duration = ba.ReadFloat();
            o.wrapMode = (pure.utils.tween.TweenWrapMode)ba.ReadInt();
            o.easeType = (pure.utils.tween.EaseType)ba.ReadInt();
            o.path = ba.ReadInt();
            o.loops = ba.ReadInt();
            o.direction = (game.ai.scenetree.DirectionMode)ba.ReadInt();
            o.pathType = (pure.utils.tween.EasePathType)ba.ReadInt();
            o.forHost = ba.ReadBool();
            o.head2Tail = ba.ReadBool();
        }

        /// <summary>
        /// After the tween fields, translate is a Vec3, followed by the relative flag, loops and
        /// forHost.
        /// </summary>
        private static void __game_ai_scenetree_scenetween_position_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneTween_Position)tree;
            o.enabled = ba.ReadBool();
            o.duration = ba.ReadFloat();
            o.wrapMode = (pure.utils.tween.TweenWrapMode)ba.ReadInt();
            o.easeType = (pure.utils.tween.EaseType)ba.ReadInt();
            o.translate = ByteArrayTools.ReadVec3(ba);
            o.relative = ba.ReadBool();
            o.loops = ba.ReadInt();
            o.forHost = ba.ReadBool();
        }

        /// <summary>
        /// scale is a single float, not a Vec3, and sits between easeType and loops.
        /// </summary>
        private static void __game_ai_scenetree_scenetween_scale_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneTween_Scale)tree;
            o.enabled = ba.ReadBool();
            o.duration = ba.ReadFloat();
            o.wrapMode = (pure.utils.tween.TweenWrapMode)ba.ReadInt();
            o.easeType = (pure.utils.tween.EaseType)ba.ReadInt();
            o.scale = ba.ReadFloat();
            o.loops = ba.ReadInt();
            o.forHost = ba.ReadBool();
        }

        /// <summary>
        /// Uses the same object-then-offset pairing as the LinearChase reader: srcObj, srcOffset,
        /// dstObj, dstOffset. It then reads duration, wrapMode, easeType and loops.
        /// </summary>
        private static void __game_ai_scenetree_scenetween_translate_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneTween_Translate)tree;
            o.enabled = ba.ReadBool();
            o.srcObj = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
            o.srcOffset = ByteArrayTools.ReadVec3(ba);
            o.dstObj = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
            o.dstOffset = ByteArrayTools.ReadVec3(ba);
            o.duration = ba.ReadFloat();
            o.wrapMode = (pure.utils.tween.TweenWrapMode)ba.ReadInt();
            o.easeType = (pure.utils.tween.EaseType)ba.ReadInt();
            o.loops = ba.ReadInt();
        }

        /// <summary>
        /// part is a string read with sp, then duration and easeType. There is no wrap mode in this
        /// layout. translate is a Vec3 and relative closes it.
        /// </summary>
        private static void __game_ai_scenetree_scenetween_tweenchildposition_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneTween_TweenChildPosition)tree;
            o.enabled = ba.ReadBool();
            o.part = ByteArrayTools.ReadString(ba, sp);
            o.duration = ba.ReadFloat();
            o.easeType = (pure.utils.tween.EaseType)ba.ReadInt();
            o.translate = ByteArrayTools.ReadVec3(ba);
            o.relative = ba.ReadBool();
        }

        /// <summary>
        /// A single bool, locked, after the flag.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_lockio_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_LockIO)tree;
            o.enabled = ba.ReadBool();
            o.locked = ba.ReadBool();
        }

        /// <summary>
        /// Three strings in a row, luaFile, func and prefab, each read with sp. There is no other
        /// primitive besides enabled.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_waitbutton_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_WaitButton)tree;
            o.enabled = ba.ReadBool();
            o.luaFile = ByteArrayTools.ReadString(ba, sp);
            o.func = ByteArrayTools.ReadString(ba, sp);
            o.prefab = ByteArrayTools.ReadString(ba, sp);
        }

        /// <summary>
        /// isOn is read before the nested target. The bone string and attachMode, cast to
        /// TransformAdhesion, follow.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_adhere_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_Adhere)tree;
            o.enabled = ba.ReadBool();
            o.isOn = ba.ReadBool();
            o.targetObj = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
            o.bone = ByteArrayTools.ReadString(ba, sp);
            o.attachMode = (game.ai.scenetree.TransformAdhesion)ba.ReadInt();
        }

        /// <summary>
        /// The flag and an int lootId.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_callmakeinteractivedrop_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_CallMakeInteractiveDrop)tree;
            o.enabled = ba.ReadBool();
            o.lootId = ba.ReadInt();
        }

        /// <summary>
        /// Reads target, radius and speed, with useModelSpeed last. In the GotoTarget reader the
        /// same flag comes before speed.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_centerwander_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_CenterWander)tree;
            o.enabled = ba.ReadBool();
            o.target = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
            o.radius = ba.ReadFloat();
            o.speed = ba.ReadFloat();
            o.useModelSpeed = ba.ReadBool();
        }

        /// <summary>
        /// mode is cast to ActionType, not ActionMode, and phase to ActionPhase, ahead of the int
        /// action.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_changeactionsource_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_ChangeActionSource)tree;
            o.enabled = ba.ReadBool();
            o.mode = (game.mono.data.ActionType)ba.ReadInt();
            o.phase = (game.mono.data.ActionPhase)ba.ReadInt();
            o.action = ba.ReadInt();
        }

        /// <summary>
        /// One int cast to ActionMode.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_changemode_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_ChangeMode)tree;
            o.enabled = ba.ReadBool();
            o.mode = (game.mono.data.ActionMode)ba.ReadInt();
        }

        /// <summary>
        /// One int cast to Relation.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_changerelatioin_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_ChangeRelatioin)tree;
            o.enabled = ba.ReadBool();
            o.relation = (game.ai.entity.Relation)ba.ReadInt();
        }

        /// <summary>
        /// An int think id, then phase cast to ThinkPhase.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_changethink_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_ChangeThink)tree;
            o.enabled = ba.ReadBool();
            o.think = ba.ReadInt();
            o.phase = (game.ai.personality.ThinkPhase)ba.ReadInt();
        }

        /// <summary>
        /// Same first two values as the ChangeActionSource reader, but without the action id.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_clearactioncache_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_ClearActionCache)tree;
            o.enabled = ba.ReadBool();
            o.mode = (game.mono.data.ActionType)ba.ReadInt();
            o.phase = (game.mono.data.ActionPhase)ba.ReadInt();
        }

        /// <summary>
        /// dir is cast to DirectionMode, timeRange is a Vec2, and speed a float.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_fightwander_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_FightWander)tree;
            o.enabled = ba.ReadBool();
            o.dir = (game.ai.scenetree.DirectionMode)ba.ReadInt();
            o.timeRange = ByteArrayTools.ReadVec2(ba);
            o.speed = ba.ReadFloat();
        }

        /// <summary>
        /// An ActionMode cast, then the equal flag.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_ismode_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_IsMode)tree;
            o.enabled = ba.ReadBool();
            o.mode = (game.mono.data.ActionMode)ba.ReadInt();
            o.equal = ba.ReadBool();
        }

        /// <summary>
        /// A panel string read with sp, then the flags waitClose and closeOnStop; the OpenPanel
        /// reader below has the same layout.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_openfuncpanel_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_OpenFuncPanel)tree;
            o.enabled = ba.ReadBool();
            o.panel = ByteArrayTools.ReadString(ba, sp);
            o.waitClose = ba.ReadBool();
            o.closeOnStop = ba.ReadBool();
        }

        /// <summary>
        /// Same bytes as OpenFuncPanel, but the cast decides that they fill a SceneNpc_OpenPanel.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_openpanel_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_OpenPanel)tree;
            o.enabled = ba.ReadBool();
            o.panel = ByteArrayTools.ReadString(ba, sp);
            o.waitClose = ba.ReadBool();
            o.closeOnStop = ba.ReadBool();
        }

        /// <summary>
        /// An int area, then excludes as an int array.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_patrolarea_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_PatrolArea)tree;
            o.enabled = ba.ReadBool();
            o.area = ba.ReadInt();
            // Elements are read one by one with b.ReadInt(); the s argument is not needed for
            // ints.
            o.excludes = ByteArrayTools.ReadArray(ba, sp, (b, s) => b.ReadInt());
        }

        /// <summary>
        /// An int path, then the forward flag.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_patrolpath_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_PatrolPath)tree;
            o.enabled = ba.ReadBool();
            o.path = ba.ReadInt();
            o.forward = ba.ReadBool();
        }

        /// <summary>
        /// Ten ints in a row after enabled, assigned firm through honor. Since all share one type,
        /// the stream offers no check on their order, so a misordered list would load without error
        /// but with values in the wrong fields.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_peronalityproperty_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_PeronalityProperty)tree;
            o.enabled = ba.ReadBool();
            o.firm = ba.ReadInt();
            o.voluntary = ba.ReadInt();
            o.justice = ba.ReadInt();
            o.guard = ba.ReadInt();
            o.alarm = ba.ReadInt();
            o.duty = ba.ReadInt();
            o.seekHelp = ba.ReadInt();
            o.help = ba.ReadInt();
            o.survival = ba.ReadInt();
            o.honor = ba.ReadInt();
        }

        /// <summary>
        /// mode is cast to the Mode enum nested in SceneNpc_SetInteractive, then the interactive
        /// and visible flags follow.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_setinteractive_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_SetInteractive)tree;
            o.enabled = ba.ReadBool();
            o.mode = (game.ai.scenetree.SceneNpc_SetInteractive.Mode)ba.ReadInt();
            o.interactive = ba.ReadBool();
            o.visible = ba.ReadBool();
        }

        /// <summary>
        /// mode is cast to RangeMode, radius is a float, and area an int.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_setnearbyarea_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_SetNearByArea)tree;
            o.enabled = ba.ReadBool();
            o.mode = (game.mono.range.RangeMode)ba.ReadInt();
            o.radius = ba.ReadFloat();
            o.area = ba.ReadInt();
        }

        /// <summary>
        /// The flag and a prefab string read with sp.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_setnearbyprefab_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_SetNearByPrefab)tree;
            o.enabled = ba.ReadBool();
            o.prefab = ByteArrayTools.ReadString(ba, sp);
        }

        /// <summary>
        /// The flag and an int skill id.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_useskill_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_UseSkill)tree;
            o.enabled = ba.ReadBool();
            o.skill = ba.ReadInt();
        }

        /// <summary>
        /// A panel string read with sp, then the float waitOpenDuration.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_waitpanelclose_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_WaitPanelClose)tree;
            o.enabled = ba.ReadBool();
            o.panel = ByteArrayTools.ReadString(ba, sp);
            o.waitOpenDuration = ba.ReadFloat();
        }

        /// <summary>
        /// mode is cast to the nested Mode enum, then the float weight, int collideLevel and float
        /// orientInterpolate.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_collidesetting_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_CollideSetting)tree;
            o.enabled = ba.ReadBool();
            o.mode = (game.ai.scenetree.SceneAct_CollideSetting.Mode)ba.ReadInt();
            o.weight = ba.ReadFloat();
            o.collideLevel = ba.ReadInt();
            o.orientInterpolate = ba.ReadFloat();
        }

        /// <summary>
        /// Reads layer, compare as ValueCompareType, count, entityType as EntityType, then an array
        /// of targets and the untilSuccess flag.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_countonnavlayer_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_CountOnNavLayer)tree;
            o.enabled = ba.ReadBool();
            o.layer = ba.ReadInt();
            o.compare = (pure.utils.enumeration.ValueCompareType)ba.ReadInt();
            o.count = ba.ReadInt();
            o.entityType = (game.ai.entity.EntityType)ba.ReadInt();
            // The method group ByteArrayTools.Read<TargetObject> is the element reader, so each
            // element is a full nested TargetObject read with the same reader and sp. untilSuccess
            // is read only after the whole array.
            o.excludeList = ByteArrayTools.ReadArray(ba, sp, ByteArrayTools.Read<game.ai.scenetree.TargetObject>);
            o.untilSuccess = ba.ReadBool();
        }

        /// <summary>
        /// Reads target, an int layer, untilSuccess, isOn and an int npcId.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_onnavlayer_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_OnNavLayer)tree;
            o.enabled = ba.ReadBool();
            o.target = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
            o.layer = ba.ReadInt();
            o.untilSuccess = ba.ReadBool();
            o.isOn = ba.ReadBool();
            o.npcId = ba.ReadInt();
        }

        /// <summary>
        /// The flag and an int layer.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_setnavlayer_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_SetNavLayer)tree;
            o.enabled = ba.ReadBool();
            o.layer = ba.ReadInt();
        }

        /// <summary>
        /// action is cast to PhysicMode, followed by four flags in fixed order: useGravity,
        /// useGeometry, useRvo, useCollide. Since all four are bools, a reordering would go
        /// unnoticed at load time.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_setrvo_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_SetRvo)tree;
            o.enabled = ba.ReadBool();
            o.action = (pure.physic.PhysicMode)ba.ReadInt();
            o.useGravity = ba.ReadBool();
            o.useGeometry = ba.ReadBool();
            o.useRvo = ba.ReadBool();
            o.useCollide = ba.ReadBool();
        }

        /// <summary>
        /// The host flag, an int actor and the lockHost flag.
        /// </summary>
        private static void __game_ai_scenetree_sceneplot_actor_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.ScenePlot_Actor)tree;
            o.enabled = ba.ReadBool();
            o.host = ba.ReadBool();
            o.actor = ba.ReadInt();
            o.lockHost = ba.ReadBool();
        }

        /// <summary>
        /// The openPanel flag comes before the luaFile string read with sp.
        /// </summary>
        private static void __game_ai_scenetree_sceneplot_filmscreen_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.ScenePlot_FilmScreen)tree;
            o.enabled = ba.ReadBool();
            o.openPanel = ba.ReadBool();
            o.luaFile = ByteArrayTools.ReadString(ba, sp);
        }

        /// <summary>
        /// The flag and a luaFile string read with sp.
        /// </summary>
        private static void __game_ai_scenetree_sceneplot_panel_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.ScenePlot_Panel)tree;
            o.enabled = ba.ReadBool();
            o.luaFile = ByteArrayTools.ReadString(ba, sp);
        }

        /// <summary>
        /// Ten values follow enabled: langKey, audio, duration, interval, size, color, host, npcId,
        /// left and heroId. Only audio uses sp; color is inline through ReadColor.
        /// </summary>
        private static void __game_ai_scenetree_sceneplot_panelcontent_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.ScenePlot_PanelContent)tree;
            o.enabled = ba.ReadBool();
            o.langKey = ba.ReadInt();
            o.audio = ByteArrayTools.ReadString(ba, sp);
            o.duration = ba.ReadFloat();
            o.interval = ba.ReadFloat();
            o.size = ba.ReadInt();
            o.color = ByteArrayTools.ReadColor(ba);
            o.host = ba.ReadBool();
            o.npcId = ba.ReadInt();
            o.left = ba.ReadBool();
            o.heroId = ba.ReadInt();
        }

        /// <summary>
        /// A nested target, then lockHost.
        /// </summary>
        private static void __game_ai_scenetree_sceneplot_targetactor_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.ScenePlot_TargetActor)tree;
            o.enabled = ba.ReadBool();
            o.target = ByteArrayTools.Read<game.ai.scenetree.TargetObject>(ba, sp);
            o.lockHost = ba.ReadBool();
        }

        /// <summary>
        /// targets is an array of TargetObject, then lockHost.
        /// </summary>
        private static void __game_ai_scenetree_sceneplot_targetactorgroup_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.ScenePlot_TargetActorGroup)tree;
            o.enabled = ba.ReadBool();
            // As in the CountOnNavLayer reader, the generic Read method group serves as the
            // element reader, so every element consumes a whole TargetObject.
            o.targets = ByteArrayTools.ReadArray(ba, sp, ByteArrayTools.Read<game.ai.scenetree.TargetObject>);
            o.lockHost = ba.ReadBool();
        }

        /// <summary>
        /// The flag and an int missionId.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_activatemission_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_ActivateMission)tree;
            o.enabled = ba.ReadBool();
            o.missionId = ba.ReadInt();
        }

        /// <summary>
        /// One int cast to BuffPhase.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_callbuildingbuff_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_CallBuildingBuff)tree;
            o.enabled = ba.ReadBool();
            o.phase = (game.ai.firefx.BuffPhase)ba.ReadInt();
        }

        /// <summary>
        /// The flag and an int path.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_callpathfinish_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_CallPathFinish)tree;
            o.enabled = ba.ReadBool();
            o.path = ba.ReadInt();
        }

        /// <summary>
        /// The flag and an int region.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_enterarea_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_EnterArea)tree;
            o.enabled = ba.ReadBool();
            o.region = ba.ReadInt();
        }

        /// <summary>
        /// The flag and an int moduleId.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_randomteleport_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_RandomTeleport)tree;
            o.enabled = ba.ReadBool();
            o.moduleId = ba.ReadInt();
        }

        /// <summary>
        /// Reads a prefab string, a float duration, then a panel string. The float sits between the
        /// two strings, so the first string read must leave the reader exactly at the float.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_uieffect_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_UIEffect)tree;
            o.enabled = ba.ReadBool();
            o.prefab = ByteArrayTools.ReadString(ba, sp);
            o.duration = ba.ReadFloat();
            o.panel = ByteArrayTools.ReadString(ba, sp);
        }

        /// <summary>
        /// A single show flag.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_uishowhide_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_UIShowHide)tree;
            o.enabled = ba.ReadBool();
            o.show = ba.ReadBool();
        }

        /// <summary>
        /// Two int casts, entityType to EntityType and npcType to NpcType.
        /// </summary>
        private static void __game_ai_personality_each_personality_itertargetinsight_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.personality.each.Personality_IterTargetInSight)tree;
            o.enabled = ba.ReadBool();
            o.entityType = (game.ai.entity.EntityType)ba.ReadInt();
            o.npcType = (game.ai.entity.NpcType)ba.ReadInt();
        }

        /// <summary>
        /// The field named action holds an ActionMode cast.
        /// </summary>
        private static void __game_ai_personality_condition_personality_onmode_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.personality.condition.Personality_OnMode)tree;
            o.enabled = ba.ReadBool();
            o.action = (game.mono.data.ActionMode)ba.ReadInt();
        }

        /// <summary>
        /// Reads propertyId, targetType cast to ActionTarget, compare cast to ValueCompareType,
        /// then value as a float.
        /// </summary>
        private static void __game_ai_personality_condition_personality_property_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.personality.condition.Personality_Property)tree;
            o.enabled = ba.ReadBool();
            o.propertyId = ba.ReadInt();
            o.targetType = (game.mono.data.ActionTarget)ba.ReadInt();
            o.compare = (pure.utils.enumeration.ValueCompareType)ba.ReadInt();
            o.value = ba.ReadFloat();
        }

        /// <summary>
        /// The flag and an int count; the Investigate reader below uses the same two-value layout.
        /// </summary>
        private static void __game_ai_personality_actions_personality_callpolice_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.personality.actions.Personality_CallPolice)tree;
            o.enabled = ba.ReadBool();
            o.count = ba.ReadInt();
        }

        /// <summary>
        /// Same bytes as CallPolice, stored into a Personality_Investigate.
        /// </summary>
        private static void __game_ai_personality_actions_personality_investigate_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.personality.actions.Personality_Investigate)tree;
            o.enabled = ba.ReadBool();
            o.count = ba.ReadInt();
        }

        /// <summary>
        /// Shares most fields with the SceneAct_Animation reader but in a different order. duration
        /// comes first here, animTarget is an extra enum between paramValue and animPart, and the
        /// layout ends with timeScaleType instead of duration and forHost.
        /// </summary>
        private static void __game_ai_firefx_firefxact_animation_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FireFxAct_Animation)tree;
            o.enabled = ba.ReadBool();
            o.duration = ba.ReadFloat();
            o.actionType = (pure.utils.animation.AnimatorActionType)ba.ReadInt();
            o.anim = ba.ReadInt();
            o.paramName = ba.ReadInt();
            o.paramType = (UnityEngine.AnimatorControllerParameterType)ba.ReadInt();
            o.paramValue = ba.ReadFloat();
            o.animTarget = (pure.utils.animation.AnimatorTarget)ba.ReadInt();
            o.animPart = (pure.utils.animation.AnimatorPart)ba.ReadInt();
            // bone is the only string in this layout and the only read that uses sp.
            o.bone = ByteArrayTools.ReadString(ba, sp);
            o.timeScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
        }

        /// <summary>
        /// A float interval, then an int maxActions.
        /// </summary>
        private static void __game_ai_firefx_firefxact_calcanimindex_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FireFxAct_CalcAnimIndex)tree;
            o.enabled = ba.ReadBool();
            o.interval = ba.ReadFloat();
            o.maxActions = ba.ReadInt();
        }

        /// <summary>
        /// One int cast to FxLookMode.
        /// </summary>
        private static void __game_ai_firefx_firefxact_lookat_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FireFxAct_LookAt)tree;
            o.enabled = ba.ReadBool();
            o.mode = (game.ai.firefx.FxLookMode)ba.ReadInt();
        }

        /// <summary>
        /// Reads duration with its own durationScaleType, ease, the Vec2 values range and angles,
        /// and the int collideBuffId. mode is cast to the Mode nested in RushRunner, and source to
        /// BuffPropertySource.
        /// </summary>
        private static void __game_ai_firefx_firefxact_move_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FireFxAct_Move)tree;
            o.enabled = ba.ReadBool();
            o.duration = ba.ReadFloat();
            o.durationScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.ease = (pure.utils.tween.EaseType)ba.ReadInt();
            o.range = ByteArrayTools.ReadVec2(ba);
            o.angles = ByteArrayTools.ReadVec2(ba);
            o.collideBuffId = ba.ReadInt();
            o.mode = (game.ai.runner.RushRunner.Mode)ba.ReadInt();
            o.source = (game.ai.firefx.BuffPropertySource)ba.ReadInt();
        }

        /// <summary>
        /// Opens like the Move reader with duration and durationScaleType but has no ease. The Vec2
        /// values range and angles follow directly, then source and the floats wallWidth and
        /// pushPower.
        /// </summary>
        private static void __game_ai_firefx_firefxact_movecollide_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FireFxAct_MoveCollide)tree;
            o.enabled = ba.ReadBool();
            o.duration = ba.ReadFloat();
            o.durationScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.range = ByteArrayTools.ReadVec2(ba);
            o.angles = ByteArrayTools.ReadVec2(ba);
            o.source = (game.ai.firefx.BuffPropertySource)ba.ReadInt();
            o.wallWidth = ba.ReadFloat();
            o.pushPower = ba.ReadFloat();
        }

        /// <summary>
        /// Two flags, interactive then visible, the same trailing pair as the
        /// SceneNpc_SetInteractive reader but without its mode.
        /// </summary>
        private static void __game_ai_firefx_firefxact_npcsetinsteractive_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FireFxAct_NpcSetInsteractive)tree;
            o.enabled = ba.ReadBool();
            o.interactive = ba.ReadBool();
            o.visible = ba.ReadBool();
        }

        /// <summary>
        /// source is cast to BuffPropertySource, then the int count.
        /// </summary>
        private static void __game_ai_firefx_firefxact_settargetlimite_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FireFxAct_SetTargetLimite)tree;
            o.enabled = ba.ReadBool();
            o.source = (game.ai.firefx.BuffPropertySource)ba.ReadInt();
            o.count = ba.ReadInt();
        }

        /// <summary>
        /// After duration, durationScaleType, boneTarget and the boneName string, three Vec3 values
        /// end the layout: offset, rotate, scale. Only their order tells them apart.
        /// </summary>
        private static void __game_ai_firefx_bulletact_bindbone_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.BulletAct_BindBone)tree;
            o.enabled = ba.ReadBool();
            o.duration = ba.ReadFloat();
            o.durationScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.boneTarget = (game.ai.firefx.BoneTarget)ba.ReadInt();
            o.boneName = ByteArrayTools.ReadString(ba, sp);
            o.offset = ByteArrayTools.ReadVec3(ba);
            o.rotate = ByteArrayTools.ReadVec3(ba);
            o.scale = ByteArrayTools.ReadVec3(ba);
        }

        /// <summary>
        /// A float radius, mode cast to Relation, and an int maxCount.
        /// </summary>
        private static void __game_ai_firefx_bulletact_collide_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.BulletAct_Collide)tree;
            o.enabled = ba.ReadBool();
            o.radius = ba.ReadFloat();
            o.mode = (game.ai.entity.Relation)ba.ReadInt();
            o.maxCount = ba.ReadInt();
        }

        /// <summary>
        /// Reads an asset string with sp, then mirror, the float mirrorSector, faceCamera, the int
        /// supportAngle and the float angleOffset.
        /// </summary>
        private static void __game_ai_firefx_bulletact_create_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.BulletAct_Create)tree;
            o.enabled = ba.ReadBool();
            o.asset = ByteArrayTools.ReadString(ba, sp);
            o.mirror = ba.ReadBool();
            o.mirrorSector = ba.ReadFloat();
            o.faceCamera = ba.ReadBool();
            o.supportAngle = ba.ReadInt();
            o.angleOffset = ba.ReadFloat();
        }

        /// <summary>
        /// After the duration pair, boneA and boneB are read as strings with sp, in that order.
        /// </summary>
        private static void __game_ai_firefx_bulletact_linktarget_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.BulletAct_LinkTarget)tree;
            o.enabled = ba.ReadBool();
            o.duration = ba.ReadFloat();
            o.durationScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.boneA = ByteArrayTools.ReadString(ba, sp);
            o.boneB = ByteArrayTools.ReadString(ba, sp);
        }

        /// <summary>
        /// Reads duration, timeScaleType, orientMode cast to OrientMode and dirMode cast to
        /// BulletDirMode, then the disposeWithRunner flag.
        /// </summary>
        private static void __game_ai_firefx_bulletact_play_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.BulletAct_Play)tree;
            o.enabled = ba.ReadBool();
            o.duration = ba.ReadFloat();
            o.timeScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.orientMode = (game.ai.entity.OrientMode)ba.ReadInt();
            o.dirMode = (game.ai.firefx.BulletDirMode)ba.ReadInt();
            o.disposeWithRunner = ba.ReadBool();
        }

        /// <summary>
        /// Reads sightData, then mode as Relation, and the isExecute, once and interval values.
        /// </summary>
        private static void __game_ai_firefx_bulletcon_searchtarget_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.BulletCon_SearchTarget)tree;
            o.enabled = ba.ReadBool();
            // sightData is a nested SightData object read through the generic Read with sp, so its
            // length in the stream is set by that read.
            o.sightData = ByteArrayTools.Read<game.mono.range.SightData>(ba, sp);
            o.mode = (game.ai.entity.Relation)ba.ReadInt();
            o.isExecute = ba.ReadBool();
            o.once = ba.ReadBool();
            o.interval = ba.ReadFloat();
        }

        /// <summary>
        /// The flag and an int index.
        /// </summary>
        private static void __game_ai_firefx_firefxcon_actionindex_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FireFxCon_ActionIndex)tree;
            o.enabled = ba.ReadBool();
            o.index = ba.ReadInt();
        }

        /// <summary>
        /// Unlike the BulletCon_SearchTarget reader, rangeSource is read before sightData, and
        /// there is no once or interval after isExecute.
        /// </summary>
        private static void __game_ai_firefx_firefxcon_searchtarget_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FireFxCon_SearchTarget)tree;
            o.enabled = ba.ReadBool();
            o.rangeSource = (game.ai.firefx.BuffPropertySource)ba.ReadInt();
            o.sightData = ByteArrayTools.Read<game.mono.range.SightData>(ba, sp);
            o.mode = (game.ai.entity.Relation)ba.ReadInt();
            o.isExecute = ba.ReadBool();
        }

        /// <summary>
        /// An int buff id, target cast to Relation, a float duration and an int maxOverlay.
        /// </summary>
        private static void __game_ai_firefx_firefxhit_addbuff_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FireFxHit_AddBuff)tree;
            o.enabled = ba.ReadBool();
            o.buff = ba.ReadInt();
            o.target = (game.ai.entity.Relation)ba.ReadInt();
            o.duration = ba.ReadFloat();
            o.maxOverlay = ba.ReadInt();
        }

        /// <summary>
        /// All seven values after enabled are plain ints. ceoffMode, elementMode, rangeMode and
        /// weaponMode are stored as ints here, with no enum cast.
        /// </summary>
        private static void __game_ai_firefx_firefxhit_damage_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FireFxHit_Damage)tree;
            o.enabled = ba.ReadBool();
            o.moveIndex = ba.ReadInt();
            o.buff = ba.ReadInt();
            o.scope = ba.ReadInt();
            o.ceoffMode = ba.ReadInt();
            o.elementMode = ba.ReadInt();
            o.rangeMode = ba.ReadInt();
            o.weaponMode = ba.ReadInt();
        }

        /// <summary>
        /// There are two BuffPropertySource casts: powerSource before the int power, and
        /// distanceSource at the very end, after collideBuffId and the float stun.
        /// </summary>
        private static void __game_ai_firefx_firefxhit_hitpush_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FireFxHit_HitPush)tree;
            o.enabled = ba.ReadBool();
            o.duration = ba.ReadFloat();
            o.durationScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.ease = (pure.utils.tween.EaseType)ba.ReadInt();
            o.range = ByteArrayTools.ReadVec2(ba);
            o.powerSource = (game.ai.firefx.BuffPropertySource)ba.ReadInt();
            o.power = ba.ReadInt();
            o.collideBuffId = ba.ReadInt();
            o.stun = ba.ReadFloat();
            o.distanceSource = (game.ai.firefx.BuffPropertySource)ba.ReadInt();
        }

        /// <summary>
        /// Reads the hitFly flag, then three floats hitPower, stun and flyStun, and finally mode
        /// cast to the Mode nested in FireFxHit_IterTargets.
        /// </summary>
        private static void __game_ai_firefx_firefxhit_itertargets_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FireFxHit_IterTargets)tree;
            o.enabled = ba.ReadBool();
            o.hitFly = ba.ReadBool();
            o.hitPower = ba.ReadFloat();
            o.stun = ba.ReadFloat();
            o.flyStun = ba.ReadFloat();
            o.mode = (game.ai.firefx.FireFxHit_IterTargets.Mode)ba.ReadInt();
        }

        /// <summary>
        /// calcMode is cast to BulletCalcMode, then three Vec3 values minArea, maxArea and offset,
        /// then bindScreen.
        /// </summary>
        private static void __game_ai_firefx_bulletposition_area_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.BulletPosition_Area)tree;
            o.enabled = ba.ReadBool();
            o.calcMode = (game.ai.firefx.BulletCalcMode)ba.ReadInt();
            o.minArea = ByteArrayTools.ReadVec3(ba);
            o.maxArea = ByteArrayTools.ReadVec3(ba);
            o.offset = ByteArrayTools.ReadVec3(ba);
            o.bindScreen = ba.ReadBool();
        }

        /// <summary>
        /// calcMode, then one Vec3 offset.
        /// </summary>
        private static void __game_ai_firefx_bulletposition_hostposition_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.BulletPosition_HostPosition)tree;
            o.enabled = ba.ReadBool();
            o.calcMode = (game.ai.firefx.BulletCalcMode)ba.ReadInt();
            o.offset = ByteArrayTools.ReadVec3(ba);
        }

        /// <summary>
        /// radiusMode and angleMode are separate enum casts. maxRadius is read before minRadius,
        /// the reverse of the min-then-max order in the Area reader, and numRings and
        /// numBulletPerRing are ints.
        /// </summary>
        private static void __game_ai_firefx_bulletposition_ring_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.BulletPosition_Ring)tree;
            o.enabled = ba.ReadBool();
            o.calcMode = (game.ai.firefx.BulletCalcMode)ba.ReadInt();
            o.radiusMode = (game.ai.firefx.BulletRingRadiusMode)ba.ReadInt();
            o.angleMode = (game.ai.firefx.BulletRingAngleMode)ba.ReadInt();
            o.maxRadius = ba.ReadFloat();
            o.minRadius = ba.ReadFloat();
            o.numRings = ba.ReadInt();
            o.numBulletPerRing = ba.ReadInt();
        }

        /// <summary>
        /// The floats startAngle and angle, then angleMode cast to BulletAngleMode.
        /// </summary>
        private static void __game_ai_firefx_bulletposition_sector_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.BulletPosition_Sector)tree;
            o.enabled = ba.ReadBool();
            o.startAngle = ba.ReadFloat();
            o.angle = ba.ReadFloat();
            o.angleMode = (game.ai.firefx.BulletAngleMode)ba.ReadInt();
        }

        /// <summary>
        /// Thirteen values follow enabled. Three time values, time, duration and delay, are each
        /// followed by their own TimeScaleType. Then come numParticle, interval, useRandomDelay,
        /// maxDistance, minDistance, and startMode and destinyMode, both BulletPositionMode.
        /// </summary>
        private static void __game_ai_firefx_bulletemitter_normal_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.BulletEmitter_Normal)tree;
            o.enabled = ba.ReadBool();
            o.time = ba.ReadFloat();
            o.timeScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.duration = ba.ReadFloat();
            o.durationScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.delay = ba.ReadFloat();
            o.delayScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.numParticle = ba.ReadInt();
            o.interval = ba.ReadFloat();
            o.useRandomDelay = ba.ReadBool();
            // maxDistance is read before minDistance, as in the Ring reader's radius pair.
            o.maxDistance = ba.ReadFloat();
            o.minDistance = ba.ReadFloat();
            o.startMode = (game.ai.firefx.BulletPositionMode)ba.ReadInt();
            o.destinyMode = (game.ai.firefx.BulletPositionMode)ba.ReadInt();
        }

        /// <summary>
        /// Reads speed with speedScaleType, orientMode, then direction and orientDir, both cast to
        /// BulletFlyDirection. maxDistance and three flags end the layout: useMaxDistance,
        /// markAsFlyBullet, useCollide.
        /// </summary>
        private static void __game_ai_firefx_bulletact_fly_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.BulletAct_Fly)tree;
            o.enabled = ba.ReadBool();
            o.speed = ba.ReadFloat();
            o.speedScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.orientMode = (game.ai.entity.OrientMode)ba.ReadInt();
            o.direction = (game.ai.firefx.BulletFlyDirection)ba.ReadInt();
            o.orientDir = (game.ai.firefx.BulletFlyDirection)ba.ReadInt();
            o.maxDistance = ba.ReadFloat();
            o.useMaxDistance = ba.ReadBool();
            o.markAsFlyBullet = ba.ReadBool();
            o.useCollide = ba.ReadBool();
        }

        /// <summary>
        /// Reads phase as an int cast to SpeakPhase and style as a string with sp.
        /// </summary>
        private static void __game_ai_dialog_dialog_button_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.dialog.Dialog_Button)tree;
            o.enabled = ba.ReadBool();
            o.enabled = ba.ReadBool();
            o.phase = (game.ai.scenetree.SpeakPhase)ba.ReadInt();
            o.style = ByteArrayTools.ReadString(ba, sp);
        }

        /// <summary>
        /// Reads langKey, an audio string, heroId, the drawIcon flag, the strings icon and
        /// nameIcon, and forHost. All three strings use sp.
        /// </summary>
        private static void __game_ai_dialog_dialog_content_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.dialog.Dialog_Content)tree;
            o.enabled = ba.ReadBool();
            o.enabled = ba.ReadBool();
            o.langKey = ba.ReadInt();
            o.audio = ByteArrayTools.ReadString(ba, sp);
            o.heroId = ba.ReadInt();
            o.drawIcon = ba.ReadBool();
            o.icon = ByteArrayTools.ReadString(ba, sp);
            o.nameIcon = ByteArrayTools.ReadString(ba, sp);
            o.forHost = ba.ReadBool();
        }

        /// <summary>
        /// langKey and nodeType are ints, with nodeType stored without an enum cast, and weight is
        /// a float.
        /// </summary>
        private static void __game_ai_dialog_dialog_group_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.dialog.Dialog_Group)tree;
            o.enabled = ba.ReadBool();
            o.enabled = ba.ReadBool();
            o.langKey = ba.ReadInt();
            o.nodeType = ba.ReadInt();
            o.weight = ba.ReadFloat();
        }

        /// <summary>
        /// Opens with enabled and the showPhase/hidePhase pair cast to ShowHidePhase, like every
        /// PanelSetting reader here except Module. It then reads a control string and an int start.
        /// </summary>
        private static void __game_mediator_setting_panelsetting_childselect_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.mediator.setting.PanelSetting_ChildSelect)tree;
            o.enabled = ba.ReadBool();
            o.showPhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.hidePhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.control = ByteArrayTools.ReadString(ba, sp);
            o.start = ba.ReadInt();
        }

        /// <summary>
        /// After the shared opening, reads a control string and two flags, closeAsStackEmpty and
        /// autoOpenFirstChild.
        /// </summary>
        private static void __game_mediator_setting_panelsetting_childstack_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.mediator.setting.PanelSetting_ChildStack)tree;
            o.enabled = ba.ReadBool();
            o.showPhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.hidePhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.control = ByteArrayTools.ReadString(ba, sp);
            o.closeAsStackEmpty = ba.ReadBool();
            o.autoOpenFirstChild = ba.ReadBool();
        }

        /// <summary>
        /// After the shared opening, reads policy cast to ClosePolicy, then the exceptions array.
        /// </summary>
        private static void __game_mediator_setting_panelsetting_autoclose_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.mediator.setting.PanelSetting_AutoClose)tree;
            o.enabled = ba.ReadBool();
            o.showPhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.hidePhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.policy = (game.mediator.enums.ClosePolicy)ba.ReadInt();
            // The method group ByteArrayTools.ReadString is the element reader, so each element is
            // read with sp exactly like a single string field.
            o.exceptions = ByteArrayTools.ReadArray(ba, sp, ByteArrayTools.ReadString);
        }

        /// <summary>
        /// After the shared opening, a single float duration.
        /// </summary>
        private static void __game_mediator_setting_panelsetting_duration_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.mediator.setting.PanelSetting_Duration)tree;
            o.enabled = ba.ReadBool();
            o.showPhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.hidePhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.duration = ba.ReadFloat();
        }

        /// <summary>
        /// After the shared opening, a luaFile string read with sp.
        /// </summary>
        private static void __game_mediator_setting_panelsetting_lua_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.mediator.setting.PanelSetting_Lua)tree;
            o.enabled = ba.ReadBool();
            o.showPhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.hidePhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.luaFile = ByteArrayTools.ReadString(ba, sp);
        }

        /// <summary>
        /// After the shared opening, mode cast to PanelCulling.
        /// </summary>
        private static void __game_mediator_setting_panelsetting_cull_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.mediator.setting.PanelSetting_Cull)tree;
            o.enabled = ba.ReadBool();
            o.showPhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.hidePhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.mode = (game.mediator.enums.PanelCulling)ba.ReadInt();
        }

        /// <summary>
        /// After the shared opening, the begin flag, then the strings clicker and groupKey, both
        /// read with sp.
        /// </summary>
        private static void __game_mediator_setting_panelsetting_tweenscreen_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.mediator.setting.PanelSetting_TweenScreen)tree;
            o.enabled = ba.ReadBool();
            o.showPhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.hidePhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.begin = ba.ReadBool();
            o.clicker = ByteArrayTools.ReadString(ba, sp);
            o.groupKey = ByteArrayTools.ReadString(ba, sp);
        }

        /// <summary>
        /// After the shared opening, an animation string read with sp.
        /// </summary>
        private static void __game_mediator_setting_panelsetting_animationonly_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.mediator.setting.PanelSetting_AnimationOnly)tree;
            o.enabled = ba.ReadBool();
            o.showPhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.hidePhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.animation = ByteArrayTools.ReadString(ba, sp);
        }

        /// <summary>
        /// Skips the showPhase/hidePhase pair that the other PanelSetting readers here read, so its
        /// layout is just the flag and the module string.
        /// </summary>
        private static void __game_mediator_setting_panelsetting_module_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.mediator.setting.PanelSetting_Module)tree;
            o.enabled = ba.ReadBool();
            o.module = ByteArrayTools.ReadString(ba, sp);
        }
    }
}
