/*
 * Registers the tree node types listed in __reg__ with pure.database.tree.TreeFactory. Each
 * registration pairs an integer key with a lambda that builds a fresh node and, for most types, a
 * static reader that fills that node's fields from a byte source. Init is the entry point, and it
 * runs __reg__ only until one call finishes without throwing. __reg__ calls TreeFactory.Reset
 * first and then registers types in a fixed list. Every reader casts the node it receives to its
 * concrete type and reads fields in a fixed order, starting with enabled; strings are read through
 * ByteArrayTools.ReadString together with the string list sp.
 */
using System.Collections.Generic;
using pure.refactor.serialize;
using UnityEngine;
using pure;
using pure.database;

namespace registerWrap {
    public partial class TreeWrap {
        /// <summary>
        /// Shared by all callers. It stays false until a call to Init has finished __reg__ without
        /// an exception, and after that Init registers nothing more.
        /// </summary>
        static bool register = false;
        /// <summary>
        /// Call this before any data that needs these node types goes through TreeFactory. Repeated
        /// calls are cheap: once register is true, the body only writes the same value back into
        /// the flag.
        /// </summary>
        public static void Init(){
            if(!register){
                // A throwaway instance is created only because __reg__ is an instance method. The
                // object holds no fields of its own and is dropped as soon as the call returns.
                new TreeWrap().__reg__();
            }
            // The flag is set after __reg__ returns, not before it runs. If any registration
            // throws, register stays false and the next Init call repeats the whole sequence from
            // Reset.
            register = true;
        }

        /// <summary>
        /// Builds the full registration table in one pass. Each call passes a key, a parameterless
        /// lambda that returns a new node of one concrete type, and either a reader method or null.
        /// To add a node type, add one Register line here and, if the type has stored fields, a
        /// reader whose reads follow the field order of the stored data.
        /// </summary>
        void __reg__() {
            // Called before any Register so that each run of __reg__, including a retry after a
            // failed Init, starts from whatever state Reset leaves the factory in.
            pure.database.tree.TreeFactory.Reset();
            // Every call of a lambda like this one returns a new object, so nodes made from it are
            // never shared. The reader given last is the method that receives that node together
            // with the byte source. This first block covers scene actions, NPC and plot nodes from
            // a namespace outside game.
            pure.database.tree.TreeFactory.Register(-972206671, ()=> new dorlabex.ai.scene.SceneAct_EnterBossRegion(), __dl_ai_scene_sceneact_enterbossregion_reader__);
            pure.database.tree.TreeFactory.Register(563155692, ()=> new dorlabex.ai.scene.SceneAct_EnterSecure(), __dl_ai_scene_sceneact_entersecure_reader__);
            pure.database.tree.TreeFactory.Register(754899859, ()=> new dorlabex.ai.scene.SceneAct_ExitBossRegion(), __dl_ai_scene_sceneact_exitbossregion_reader__);
            pure.database.tree.TreeFactory.Register(1588781002, ()=> new dorlabex.ai.scene.SceneAct_ExitSecure(), __dl_ai_scene_sceneact_exitsecure_reader__);
            pure.database.tree.TreeFactory.Register(937897127, ()=> new dorlabex.ai.scene.SceneAct_FlyText(), __dl_ai_scene_sceneact_flytext_reader__);
            pure.database.tree.TreeFactory.Register(-1250872930, ()=> new dorlabex.ai.scene.SceneAct_GuildSiegeCollect(), __dl_ai_scene_sceneact_guildsiegecollect_reader__);
            pure.database.tree.TreeFactory.Register(504239274, ()=> new dorlabex.ai.scene.SceneAct_HudShowHide(), __dl_ai_scene_sceneact_hudshowhide_reader__);
            pure.database.tree.TreeFactory.Register(-581866773, ()=> new dorlabex.ai.scene.SceneAct_PlayerEnterRegion(), __dl_ai_scene_sceneact_playerenterregion_reader__);
            pure.database.tree.TreeFactory.Register(277317253, ()=> new dorlabex.ai.scene.SceneAct_PlayerExitRegion(), __dl_ai_scene_sceneact_playerexitregion_reader__);
            pure.database.tree.TreeFactory.Register(-619951625, ()=> new dorlabex.ai.scene.SceneAct_PlayOffsetBullet(), __dl_ai_scene_sceneact_playoffsetbullet_reader__);
            pure.database.tree.TreeFactory.Register(-1158382475, ()=> new dorlabex.ai.scene.SceneAct_PlaySkeletonAnimation(), __dl_ai_scene_sceneact_playskeletonanimation_reader__);
            pure.database.tree.TreeFactory.Register(2013489729, ()=> new dorlabex.ai.scene.SceneAct_RolandCollect(), __dl_ai_scene_sceneact_rolandcollect_reader__);
            pure.database.tree.TreeFactory.Register(822229567, ()=> new dorlabex.ai.scene.SceneNpc_ClosePanel(), __dl_ai_scene_scenenpc_closepanel_reader__);
            pure.database.tree.TreeFactory.Register(212766450, ()=> new dorlabex.ai.scene.SceneNpc_RemoveShadow(), __dl_ai_scene_scenenpc_removeshadow_reader__);
            pure.database.tree.TreeFactory.Register(1718466712, ()=> new dorlabex.ai.scene.ScenePlot_Announce(), __dl_ai_scene_sceneplot_announce_reader__);
            // These two fire-effect nodes come from the same outside namespace. Their readers read
            // careerId followed by a bool, and a prefab string followed by a duration.
            pure.database.tree.TreeFactory.Register(-1607976899, ()=> new dorlabex.ai.fx.FireFxAct_CheckCareer(), __dl_ai_fx_firefxact_checkcareer_reader__);
            pure.database.tree.TreeFactory.Register(1493148252, ()=> new dorlabex.ai.fx.FireFxAct_SkillName(), __dl_ai_fx_firefxact_skillname_reader__);
            // SceneActRoot gets a null reader. It is one of five such types in this list, with
            // PersonalityRoot, FireFxRoot, DialogRoot and PanelSetting_Root. The lambda still
            // creates the node, but no per-type field reading is supplied for it.
            pure.database.tree.TreeFactory.Register(2046374672, ()=> new game.ai.scenetree.SceneActRoot(), null);
            // The game.ai.scenetree types start here: actions, composites, decorators, camera,
            // condition, effect, movement, tween, input, NPC, navigation and plot nodes. Every one
            // of them, up to the personality block, is given a reader.
            pure.database.tree.TreeFactory.Register(805753879, ()=> new game.ai.scenetree.SceneAct_AddPrefab(), __game_ai_scenetree_sceneact_addprefab_reader__);
            pure.database.tree.TreeFactory.Register(-1848620426, ()=> new game.ai.scenetree.SceneAct_Animation(), __game_ai_scenetree_sceneact_animation_reader__);
            pure.database.tree.TreeFactory.Register(-20029872, ()=> new game.ai.scenetree.SceneAct_Bubble(), __game_ai_scenetree_sceneact_bubble_reader__);
            pure.database.tree.TreeFactory.Register(-1946709395, ()=> new game.ai.scenetree.SceneAct_ChangeCpx(), __game_ai_scenetree_sceneact_changecpx_reader__);
            pure.database.tree.TreeFactory.Register(-1376472628, ()=> new game.ai.scenetree.SceneAct_ChangeSummoner(), __game_ai_scenetree_sceneact_changesummoner_reader__);
            pure.database.tree.TreeFactory.Register(73574745, ()=> new game.ai.scenetree.SceneAct_DeadAnim(), __game_ai_scenetree_sceneact_deadanim_reader__);
            pure.database.tree.TreeFactory.Register(1073814833, ()=> new game.ai.scenetree.SceneAct_Dispose(), __game_ai_scenetree_sceneact_dispose_reader__);
            pure.database.tree.TreeFactory.Register(1249621452, ()=> new game.ai.scenetree.SceneAct_Fight(), __game_ai_scenetree_sceneact_fight_reader__);
            pure.database.tree.TreeFactory.Register(-700743200, ()=> new game.ai.scenetree.SceneAct_LookAt(), __game_ai_scenetree_sceneact_lookat_reader__);
            pure.database.tree.TreeFactory.Register(-1283687164, ()=> new game.ai.scenetree.SceneAct_PlayBullet(), __game_ai_scenetree_sceneact_playbullet_reader__);
            pure.database.tree.TreeFactory.Register(-589400620, ()=> new game.ai.scenetree.SceneAct_PlayFx(), __game_ai_scenetree_sceneact_playfx_reader__);
            pure.database.tree.TreeFactory.Register(521977187, ()=> new game.ai.scenetree.SceneAct_PlayPlot(), __game_ai_scenetree_sceneact_playplot_reader__);
            pure.database.tree.TreeFactory.Register(729556526, ()=> new game.ai.scenetree.SceneAct_SetChildActive(), __game_ai_scenetree_sceneact_setchildactive_reader__);
            pure.database.tree.TreeFactory.Register(195019159, ()=> new game.ai.scenetree.SceneAct_SetFxTarget(), __game_ai_scenetree_sceneact_setfxtarget_reader__);
            pure.database.tree.TreeFactory.Register(1491308747, ()=> new game.ai.scenetree.SceneAct_SetGameObjectActive(), __game_ai_scenetree_sceneact_setgameobjectactive_reader__);
            pure.database.tree.TreeFactory.Register(937345543, ()=> new game.ai.scenetree.SceneAct_SetJumpPath(), __game_ai_scenetree_sceneact_setjumppath_reader__);
            pure.database.tree.TreeFactory.Register(1169832825, ()=> new game.ai.scenetree.SceneAct_SetOcclusion(), __game_ai_scenetree_sceneact_setocclusion_reader__);
            pure.database.tree.TreeFactory.Register(1816107232, ()=> new game.ai.scenetree.SceneAct_SetWeather(), __game_ai_scenetree_sceneact_setweather_reader__);
            pure.database.tree.TreeFactory.Register(-985965407, ()=> new game.ai.scenetree.SceneAct_Sound(), __game_ai_scenetree_sceneact_sound_reader__);
            pure.database.tree.TreeFactory.Register(1124529180, ()=> new game.ai.scenetree.SceneAct_SoundSource(), __game_ai_scenetree_sceneact_soundsource_reader__);
            pure.database.tree.TreeFactory.Register(1210151716, ()=> new game.ai.scenetree.SceneAct_SoundVolumn(), __game_ai_scenetree_sceneact_soundvolumn_reader__);
            pure.database.tree.TreeFactory.Register(517526549, ()=> new game.ai.scenetree.SceneAct_SpeakBasic(), __game_ai_scenetree_sceneact_speakbasic_reader__);
            pure.database.tree.TreeFactory.Register(1819235606, ()=> new game.ai.scenetree.SceneAct_SpeakPanel(), __game_ai_scenetree_sceneact_speakpanel_reader__);
            pure.database.tree.TreeFactory.Register(-1281056301, ()=> new game.ai.scenetree.SceneAct_StationActivate(), __game_ai_scenetree_sceneact_stationactivate_reader__);
            pure.database.tree.TreeFactory.Register(-2020003333, ()=> new game.ai.scenetree.SceneAct_StationPanel(), __game_ai_scenetree_sceneact_stationpanel_reader__);
            pure.database.tree.TreeFactory.Register(1874683583, ()=> new game.ai.scenetree.SceneAct_TeleportActive(), __game_ai_scenetree_sceneact_teleportactive_reader__);
            pure.database.tree.TreeFactory.Register(477222217, ()=> new game.ai.scenetree.SceneAct_WaitRebirth(), __game_ai_scenetree_sceneact_waitrebirth_reader__);
            pure.database.tree.TreeFactory.Register(-1455979390, ()=> new game.ai.scenetree.SceneBuff_Speed(), __game_ai_scenetree_scenebuff_speed_reader__);
            // These four composite types share one reader layout: enabled, time, timeScaleType and
            // returnMode. The personality compositions and fire-effect composites further down use
            // the same layout.
            pure.database.tree.TreeFactory.Register(1728580721, ()=> new game.ai.scenetree.SceneComposite_Sequence(), __game_ai_scenetree_scenecomposite_sequence_reader__);
            pure.database.tree.TreeFactory.Register(1384601484, ()=> new game.ai.scenetree.SceneComposite_SequenceSelector(), __game_ai_scenetree_scenecomposite_sequenceselector_reader__);
            pure.database.tree.TreeFactory.Register(1728577709, ()=> new game.ai.scenetree.SceneComposite_Parallel(), __game_ai_scenetree_scenecomposite_parallel_reader__);
            pure.database.tree.TreeFactory.Register(-1397043768, ()=> new game.ai.scenetree.SceneComposite_ParallelSelector(), __game_ai_scenetree_scenecomposite_parallelselector_reader__);
            // Scene decorators. Repeat reads three ints, Wait reads a float, a Vec2 and a time
            // scale enum, Random reads a compare enum and a float, and NeverStop, UntilSuccess and
            // UntilFailure read only enabled.
            pure.database.tree.TreeFactory.Register(1734428780, ()=> new game.ai.scenetree.SceneDeco_Repeat(), __game_ai_scenetree_scenedeco_repeat_reader__);
            pure.database.tree.TreeFactory.Register(-835514951, ()=> new game.ai.scenetree.SceneDeco_NeverStop(), __game_ai_scenetree_scenedeco_neverstop_reader__);
            pure.database.tree.TreeFactory.Register(1404152921, ()=> new game.ai.scenetree.SceneDeco_Wait(), __game_ai_scenetree_scenedeco_wait_reader__);
            pure.database.tree.TreeFactory.Register(-969596610, ()=> new game.ai.scenetree.SceneDeco_UntilSuccess(), __game_ai_scenetree_scenedeco_untilsuccess_reader__);
            pure.database.tree.TreeFactory.Register(787798832, ()=> new game.ai.scenetree.SceneDeco_UntilFailure(), __game_ai_scenetree_scenedeco_untilfailure_reader__);
            pure.database.tree.TreeFactory.Register(628217511, ()=> new game.ai.scenetree.SceneDeco_Random(), __game_ai_scenetree_scenedeco_random_reader__);
            pure.database.tree.TreeFactory.Register(1334628911, ()=> new game.ai.scenetree.SceneAct_CamElacticity(), __game_ai_scenetree_sceneact_camelacticity_reader__);
            pure.database.tree.TreeFactory.Register(-506446496, ()=> new game.ai.scenetree.SceneAct_CamLock(), __game_ai_scenetree_sceneact_camlock_reader__);
            pure.database.tree.TreeFactory.Register(-2025761309, ()=> new game.ai.scenetree.SceneAct_CamOrthSize(), __game_ai_scenetree_sceneact_camorthsize_reader__);
            pure.database.tree.TreeFactory.Register(245479107, ()=> new game.ai.scenetree.SceneAct_CamRelease(), __game_ai_scenetree_sceneact_camrelease_reader__);
            pure.database.tree.TreeFactory.Register(1394971394, ()=> new game.ai.scenetree.SceneAct_CamTween(), __game_ai_scenetree_sceneact_camtween_reader__);
            pure.database.tree.TreeFactory.Register(702896097, ()=> new game.ai.scenetree.SceneCon_ActionMode(), __game_ai_scenetree_scenecon_actionmode_reader__);
            pure.database.tree.TreeFactory.Register(651494537, ()=> new game.ai.scenetree.SceneCon_Career(), __game_ai_scenetree_scenecon_career_reader__);
            pure.database.tree.TreeFactory.Register(772233861, ()=> new game.ai.scenetree.SceneCon_DistanceCompare(), __game_ai_scenetree_scenecon_distancecompare_reader__);
            pure.database.tree.TreeFactory.Register(769585100, ()=> new game.ai.scenetree.SceneCon_Gender(), __game_ai_scenetree_scenecon_gender_reader__);
            pure.database.tree.TreeFactory.Register(856671517, ()=> new game.ai.scenetree.SceneCon_HasMission(), __game_ai_scenetree_scenecon_hasmission_reader__);
            pure.database.tree.TreeFactory.Register(-842920867, ()=> new game.ai.scenetree.SceneCon_HasScene(), __game_ai_scenetree_scenecon_hasscene_reader__);
            pure.database.tree.TreeFactory.Register(520400101, ()=> new game.ai.scenetree.SceneCon_HasStation(), __game_ai_scenetree_scenecon_hasstation_reader__);
            pure.database.tree.TreeFactory.Register(-841844545, ()=> new game.ai.scenetree.SceneCon_HasThing(), __game_ai_scenetree_scenecon_hasthing_reader__);
            pure.database.tree.TreeFactory.Register(-1943301179, ()=> new game.ai.scenetree.SceneCon_Hero(), __game_ai_scenetree_scenecon_hero_reader__);
            pure.database.tree.TreeFactory.Register(-129305553, ()=> new game.ai.scenetree.SceneCon_NavLayerCheck(), __game_ai_scenetree_scenecon_navlayercheck_reader__);
            pure.database.tree.TreeFactory.Register(-1904722108, ()=> new game.ai.scenetree.SceneCon_NeareatObj(), __game_ai_scenetree_scenecon_neareatobj_reader__);
            pure.database.tree.TreeFactory.Register(-2042214410, ()=> new game.ai.scenetree.SceneCon_NpcEnterIdleCount(), __game_ai_scenetree_scenecon_npcenteridlecount_reader__);
            pure.database.tree.TreeFactory.Register(-1965308896, ()=> new game.ai.scenetree.SceneCon_Property(), __game_ai_scenetree_scenecon_property_reader__);
            pure.database.tree.TreeFactory.Register(1530041595, ()=> new game.ai.scenetree.SceneAct_CollidePlant(), __game_ai_scenetree_sceneact_collideplant_reader__);
            pure.database.tree.TreeFactory.Register(-1068714081, ()=> new game.ai.scenetree.SceneAct_Dissovle(), __game_ai_scenetree_sceneact_dissovle_reader__);
            pure.database.tree.TreeFactory.Register(-1370857426, ()=> new game.ai.scenetree.SceneAct_GroundColor(), __game_ai_scenetree_sceneact_groundcolor_reader__);
            pure.database.tree.TreeFactory.Register(-1887109299, ()=> new game.ai.scenetree.SceneAct_SetFootEffect(), __game_ai_scenetree_sceneact_setfooteffect_reader__);
            pure.database.tree.TreeFactory.Register(256292241, ()=> new game.ai.scenetree.SceneAct_SetFootPrint(), __game_ai_scenetree_sceneact_setfootprint_reader__);
            pure.database.tree.TreeFactory.Register(1328327180, ()=> new game.ai.scenetree.SceneAct_SetScratch(), __game_ai_scenetree_sceneact_setscratch_reader__);
            pure.database.tree.TreeFactory.Register(1470843572, ()=> new game.ai.scenetree.SceneAct_SetShadow(), __game_ai_scenetree_sceneact_setshadow_reader__);
            pure.database.tree.TreeFactory.Register(-1061069629, ()=> new game.ai.scenetree.SceneFx_ColorMatrix(), __game_ai_scenetree_scenefx_colormatrix_reader__);
            pure.database.tree.TreeFactory.Register(813652171, ()=> new game.ai.scenetree.SceneFx_DisperTile(), __game_ai_scenetree_scenefx_dispertile_reader__);
            pure.database.tree.TreeFactory.Register(1664162802, ()=> new game.ai.scenetree.SceneAct_CurveMove(), __game_ai_scenetree_sceneact_curvemove_reader__);
            pure.database.tree.TreeFactory.Register(-1676877694, ()=> new game.ai.scenetree.SceneAct_GotoTarget(), __game_ai_scenetree_sceneact_gototarget_reader__);
            pure.database.tree.TreeFactory.Register(2046142044, ()=> new game.ai.scenetree.SceneAct_Jump(), __game_ai_scenetree_sceneact_jump_reader__);
            pure.database.tree.TreeFactory.Register(1443177947, ()=> new game.ai.scenetree.SceneAct_LinearChase(), __game_ai_scenetree_sceneact_linearchase_reader__);
            pure.database.tree.TreeFactory.Register(-1760514327, ()=> new game.ai.scenetree.SceneAct_Path(), __game_ai_scenetree_sceneact_path_reader__);
            pure.database.tree.TreeFactory.Register(319021549, ()=> new game.ai.scenetree.SceneAct_Position(), __game_ai_scenetree_sceneact_position_reader__);
            pure.database.tree.TreeFactory.Register(-1452205210, ()=> new game.ai.scenetree.SceneTween_Color(), __game_ai_scenetree_scenetween_color_reader__);
            pure.database.tree.TreeFactory.Register(-1810941073, ()=> new game.ai.scenetree.SceneTween_LookAt(), __game_ai_scenetree_scenetween_lookat_reader__);
            pure.database.tree.TreeFactory.Register(-1722467166, ()=> new game.ai.scenetree.SceneTween_Orient(), __game_ai_scenetree_scenetween_orient_reader__);
            pure.database.tree.TreeFactory.Register(1061907394, ()=> new game.ai.scenetree.SceneTween_Path(), __game_ai_scenetree_scenetween_path_reader__);
            pure.database.tree.TreeFactory.Register(1936886342, ()=> new game.ai.scenetree.SceneTween_Position(), __game_ai_scenetree_scenetween_position_reader__);
            pure.database.tree.TreeFactory.Register(-1437797043, ()=> new game.ai.scenetree.SceneTween_Scale(), __game_ai_scenetree_scenetween_scale_reader__);
            pure.database.tree.TreeFactory.Register(-740351023, ()=> new game.ai.scenetree.SceneTween_Translate(), __game_ai_scenetree_scenetween_translate_reader__);
            pure.database.tree.TreeFactory.Register(917720936, ()=> new game.ai.scenetree.SceneTween_TweenChildPosition(), __game_ai_scenetree_scenetween_tweenchildposition_reader__);
            pure.database.tree.TreeFactory.Register(260757845, ()=> new game.ai.scenetree.SceneAct_LockIO(), __game_ai_scenetree_sceneact_lockio_reader__);
            pure.database.tree.TreeFactory.Register(1753624019, ()=> new game.ai.scenetree.SceneAct_WaitButton(), __game_ai_scenetree_sceneact_waitbutton_reader__);
            pure.database.tree.TreeFactory.Register(-1026035391, ()=> new game.ai.scenetree.SceneNpc_Adhere(), __game_ai_scenetree_scenenpc_adhere_reader__);
            pure.database.tree.TreeFactory.Register(-1473126153, ()=> new game.ai.scenetree.SceneNpc_CallMakeInteractiveDrop(), __game_ai_scenetree_scenenpc_callmakeinteractivedrop_reader__);
            pure.database.tree.TreeFactory.Register(931290905, ()=> new game.ai.scenetree.SceneNpc_CallNpcFunc(), __game_ai_scenetree_scenenpc_callnpcfunc_reader__);
            pure.database.tree.TreeFactory.Register(1125722000, ()=> new game.ai.scenetree.SceneNpc_CenterWander(), __game_ai_scenetree_scenenpc_centerwander_reader__);
            pure.database.tree.TreeFactory.Register(-1725793425, ()=> new game.ai.scenetree.SceneNpc_ChangeActionSource(), __game_ai_scenetree_scenenpc_changeactionsource_reader__);
            pure.database.tree.TreeFactory.Register(-218152671, ()=> new game.ai.scenetree.SceneNpc_ChangeMode(), __game_ai_scenetree_scenenpc_changemode_reader__);
            pure.database.tree.TreeFactory.Register(-179039622, ()=> new game.ai.scenetree.SceneNpc_ChangeRelatioin(), __game_ai_scenetree_scenenpc_changerelatioin_reader__);
            pure.database.tree.TreeFactory.Register(1833463092, ()=> new game.ai.scenetree.SceneNpc_ChangeThink(), __game_ai_scenetree_scenenpc_changethink_reader__);
            pure.database.tree.TreeFactory.Register(-1328840819, ()=> new game.ai.scenetree.SceneNpc_ClearActionCache(), __game_ai_scenetree_scenenpc_clearactioncache_reader__);
            pure.database.tree.TreeFactory.Register(-1021672209, ()=> new game.ai.scenetree.SceneNpc_FightWander(), __game_ai_scenetree_scenenpc_fightwander_reader__);
            pure.database.tree.TreeFactory.Register(-783944549, ()=> new game.ai.scenetree.SceneNpc_IsMode(), __game_ai_scenetree_scenenpc_ismode_reader__);
            pure.database.tree.TreeFactory.Register(-286846851, ()=> new game.ai.scenetree.SceneNpc_MoveToBirthPlace(), __game_ai_scenetree_scenenpc_movetobirthplace_reader__);
            pure.database.tree.TreeFactory.Register(932349124, ()=> new game.ai.scenetree.SceneNpc_OpenDropBox(), __game_ai_scenetree_scenenpc_opendropbox_reader__);
            pure.database.tree.TreeFactory.Register(-390615926, ()=> new game.ai.scenetree.SceneNpc_OpenFuncPanel(), __game_ai_scenetree_scenenpc_openfuncpanel_reader__);
            pure.database.tree.TreeFactory.Register(-37152729, ()=> new game.ai.scenetree.SceneNpc_OpenPanel(), __game_ai_scenetree_scenenpc_openpanel_reader__);
            pure.database.tree.TreeFactory.Register(517497932, ()=> new game.ai.scenetree.SceneNpc_PatrolArea(), __game_ai_scenetree_scenenpc_patrolarea_reader__);
            pure.database.tree.TreeFactory.Register(517928932, ()=> new game.ai.scenetree.SceneNpc_PatrolPath(), __game_ai_scenetree_scenenpc_patrolpath_reader__);
            pure.database.tree.TreeFactory.Register(1723378293, ()=> new game.ai.scenetree.SceneNpc_PeronalityProperty(), __game_ai_scenetree_scenenpc_peronalityproperty_reader__);
            pure.database.tree.TreeFactory.Register(682982172, ()=> new game.ai.scenetree.SceneNpc_SetBirthPlace(), __game_ai_scenetree_scenenpc_setbirthplace_reader__);
            pure.database.tree.TreeFactory.Register(93051342, ()=> new game.ai.scenetree.SceneNpc_SetInteractive(), __game_ai_scenetree_scenenpc_setinteractive_reader__);
            pure.database.tree.TreeFactory.Register(-1129649312, ()=> new game.ai.scenetree.SceneNpc_SetNearByArea(), __game_ai_scenetree_scenenpc_setnearbyarea_reader__);
            pure.database.tree.TreeFactory.Register(1463182231, ()=> new game.ai.scenetree.SceneNpc_SetNearByPrefab(), __game_ai_scenetree_scenenpc_setnearbyprefab_reader__);
            pure.database.tree.TreeFactory.Register(-1135037740, ()=> new game.ai.scenetree.SceneNpcCon_MagicBox(), __game_ai_scenetree_scenenpccon_magicbox_reader__);
            pure.database.tree.TreeFactory.Register(-1651090376, ()=> new game.ai.scenetree.SceneNpc_UseSkill(), __game_ai_scenetree_scenenpc_useskill_reader__);
            pure.database.tree.TreeFactory.Register(-414730665, ()=> new game.ai.scenetree.SceneNpc_WaitPanelClose(), __game_ai_scenetree_scenenpc_waitpanelclose_reader__);
            pure.database.tree.TreeFactory.Register(-323984160, ()=> new game.ai.scenetree.SceneAct_CollideSetting(), __game_ai_scenetree_sceneact_collidesetting_reader__);
            pure.database.tree.TreeFactory.Register(-742143890, ()=> new game.ai.scenetree.SceneAct_CountOnNavLayer(), __game_ai_scenetree_sceneact_countonnavlayer_reader__);
            pure.database.tree.TreeFactory.Register(-1830456165, ()=> new game.ai.scenetree.SceneAct_OnNavLayer(), __game_ai_scenetree_sceneact_onnavlayer_reader__);
            pure.database.tree.TreeFactory.Register(-1026607486, ()=> new game.ai.scenetree.SceneAct_SetNavLayer(), __game_ai_scenetree_sceneact_setnavlayer_reader__);
            pure.database.tree.TreeFactory.Register(-509447785, ()=> new game.ai.scenetree.SceneAct_SetRvo(), __game_ai_scenetree_sceneact_setrvo_reader__);
            pure.database.tree.TreeFactory.Register(-1615688666, ()=> new game.ai.scenetree.ScenePlot_Actor(), __game_ai_scenetree_sceneplot_actor_reader__);
            pure.database.tree.TreeFactory.Register(-2084944194, ()=> new game.ai.scenetree.ScenePlot_FilmScreen(), __game_ai_scenetree_sceneplot_filmscreen_reader__);
            pure.database.tree.TreeFactory.Register(-1601901515, ()=> new game.ai.scenetree.ScenePlot_Panel(), __game_ai_scenetree_sceneplot_panel_reader__);
            pure.database.tree.TreeFactory.Register(904374916, ()=> new game.ai.scenetree.ScenePlot_PanelContent(), __game_ai_scenetree_sceneplot_panelcontent_reader__);
            pure.database.tree.TreeFactory.Register(731796565, ()=> new game.ai.scenetree.ScenePlot_TargetActor(), __game_ai_scenetree_sceneplot_targetactor_reader__);
            pure.database.tree.TreeFactory.Register(-786020717, ()=> new game.ai.scenetree.ScenePlot_TargetActorGroup(), __game_ai_scenetree_sceneplot_targetactorgroup_reader__);
            pure.database.tree.TreeFactory.Register(2112035236, ()=> new game.ai.scenetree.SceneAct_ActivateMission(), __game_ai_scenetree_sceneact_activatemission_reader__);
            pure.database.tree.TreeFactory.Register(-1465461911, ()=> new game.ai.scenetree.SceneAct_CallBuildingBuff(), __game_ai_scenetree_sceneact_callbuildingbuff_reader__);
            pure.database.tree.TreeFactory.Register(1483484605, ()=> new game.ai.scenetree.SceneAct_CallGather(), __game_ai_scenetree_sceneact_callgather_reader__);
            pure.database.tree.TreeFactory.Register(1374355994, ()=> new game.ai.scenetree.SceneAct_CallPathFinish(), __game_ai_scenetree_sceneact_callpathfinish_reader__);
            pure.database.tree.TreeFactory.Register(-1265963199, ()=> new game.ai.scenetree.SceneAct_EnterArea(), __game_ai_scenetree_sceneact_enterarea_reader__);
            pure.database.tree.TreeFactory.Register(1396448700, ()=> new game.ai.scenetree.SceneAct_RandomTeleport(), __game_ai_scenetree_sceneact_randomteleport_reader__);
            pure.database.tree.TreeFactory.Register(1460035699, ()=> new game.ai.scenetree.SceneAct_UIEffect(), __game_ai_scenetree_sceneact_uieffect_reader__);
            pure.database.tree.TreeFactory.Register(-1923396511, ()=> new game.ai.scenetree.SceneAct_UIShowHide(), __game_ai_scenetree_sceneact_uishowhide_reader__);
            // Personality trees start with their root type, again registered with a null reader.
            // Each of the composition, decorator, iterator, condition and action nodes that follow
            // is given a reader.
            pure.database.tree.TreeFactory.Register(-459799065, ()=> new game.ai.personality.PersonalityRoot(), null);
            pure.database.tree.TreeFactory.Register(677905082, ()=> new game.ai.personality.PersonalityComposition_Seq(), __game_ai_personality_personalitycomposition_seq_reader__);
            pure.database.tree.TreeFactory.Register(-925858192, ()=> new game.ai.personality.PersonalityComposition_Pal(), __game_ai_personality_personalitycomposition_pal_reader__);
            pure.database.tree.TreeFactory.Register(2095345252, ()=> new game.ai.personality.PersonalityComposition_Selector(), __game_ai_personality_personalitycomposition_selector_reader__);
            pure.database.tree.TreeFactory.Register(501759112, ()=> new game.ai.personality.PersonalityDeco_Random(), __game_ai_personality_personalitydeco_random_reader__);
            pure.database.tree.TreeFactory.Register(-581754573, ()=> new game.ai.personality.each.Personality_IterAlarmMessage(), __game_ai_personality_each_personality_iteralarmmessage_reader__);
            pure.database.tree.TreeFactory.Register(855412610, ()=> new game.ai.personality.each.Personality_IterAttackMessage(), __game_ai_personality_each_personality_iterattackmessage_reader__);
            pure.database.tree.TreeFactory.Register(-220352215, ()=> new game.ai.personality.each.Personality_IterHelpMessage(), __game_ai_personality_each_personality_iterhelpmessage_reader__);
            pure.database.tree.TreeFactory.Register(-303774838, ()=> new game.ai.personality.each.Personality_IterTargetInSight(), __game_ai_personality_each_personality_itertargetinsight_reader__);
            pure.database.tree.TreeFactory.Register(-1371707185, ()=> new game.ai.personality.condition.Personality_OnHit(), __game_ai_personality_condition_personality_onhit_reader__);
            pure.database.tree.TreeFactory.Register(426904551, ()=> new game.ai.personality.condition.Personality_OnMode(), __game_ai_personality_condition_personality_onmode_reader__);
            pure.database.tree.TreeFactory.Register(-89368486, ()=> new game.ai.personality.condition.Personality_Property(), __game_ai_personality_condition_personality_property_reader__);
            pure.database.tree.TreeFactory.Register(32785933, ()=> new game.ai.personality.actions.Personality_Attack(), __game_ai_personality_actions_personality_attack_reader__);
            pure.database.tree.TreeFactory.Register(730782020, ()=> new game.ai.personality.actions.Personality_CallHelp(), __game_ai_personality_actions_personality_callhelp_reader__);
            pure.database.tree.TreeFactory.Register(-1854850463, ()=> new game.ai.personality.actions.Personality_CallPolice(), __game_ai_personality_actions_personality_callpolice_reader__);
            pure.database.tree.TreeFactory.Register(-460159765, ()=> new game.ai.personality.actions.Personality_Flee(), __game_ai_personality_actions_personality_flee_reader__);
            pure.database.tree.TreeFactory.Register(198636558, ()=> new game.ai.personality.actions.Personality_GoHelp(), __game_ai_personality_actions_personality_gohelp_reader__);
            pure.database.tree.TreeFactory.Register(-1188545222, ()=> new game.ai.personality.actions.Personality_Investigate(), __game_ai_personality_actions_personality_investigate_reader__);
            // Fire-effect acts, bullet acts and conditions, composites, decorators, hit handlers,
            // bullet positions and an emitter all go through the same Register call. In the
            // factory, these node kinds differ only by concrete type, key and reader.
            pure.database.tree.TreeFactory.Register(-471843911, ()=> new game.ai.firefx.FireFxAct_Animation(), __game_ai_firefx_firefxact_animation_reader__);
            pure.database.tree.TreeFactory.Register(2050862758, ()=> new game.ai.firefx.FireFxAct_CalcAnimIndex(), __game_ai_firefx_firefxact_calcanimindex_reader__);
            pure.database.tree.TreeFactory.Register(-1084438165, ()=> new game.ai.firefx.FireFxAct_ClearTargets(), __game_ai_firefx_firefxact_cleartargets_reader__);
            pure.database.tree.TreeFactory.Register(2140558042, ()=> new game.ai.firefx.FireFxAct_LookAt(), __game_ai_firefx_firefxact_lookat_reader__);
            pure.database.tree.TreeFactory.Register(-471485063, ()=> new game.ai.firefx.FireFxAct_Move(), __game_ai_firefx_firefxact_move_reader__);
            pure.database.tree.TreeFactory.Register(1793082232, ()=> new game.ai.firefx.FireFxAct_MoveCollide(), __game_ai_firefx_firefxact_movecollide_reader__);
            pure.database.tree.TreeFactory.Register(399017599, ()=> new game.ai.firefx.FireFxAct_NpcSetInsteractive(), __game_ai_firefx_firefxact_npcsetinsteractive_reader__);
            pure.database.tree.TreeFactory.Register(-2066959181, ()=> new game.ai.firefx.FireFxAct_SetTargetLimite(), __game_ai_firefx_firefxact_settargetlimite_reader__);
            pure.database.tree.TreeFactory.Register(1128160128, ()=> new game.ai.firefx.BulletAct_BindBone(), __game_ai_firefx_bulletact_bindbone_reader__);
            pure.database.tree.TreeFactory.Register(1499093140, ()=> new game.ai.firefx.BulletAct_Collide(), __game_ai_firefx_bulletact_collide_reader__);
            pure.database.tree.TreeFactory.Register(1159288294, ()=> new game.ai.firefx.BulletAct_Create(), __game_ai_firefx_bulletact_create_reader__);
            pure.database.tree.TreeFactory.Register(1611446840, ()=> new game.ai.firefx.BulletAct_LinkTarget(), __game_ai_firefx_bulletact_linktarget_reader__);
            pure.database.tree.TreeFactory.Register(-633048418, ()=> new game.ai.firefx.BulletAct_Play(), __game_ai_firefx_bulletact_play_reader__);
            pure.database.tree.TreeFactory.Register(-832803686, ()=> new game.ai.firefx.BulletCon_SearchTarget(), __game_ai_firefx_bulletcon_searchtarget_reader__);
            pure.database.tree.TreeFactory.Register(617831217, ()=> new game.ai.firefx.FireFxCon_ActionIndex(), __game_ai_firefx_firefxcon_actionindex_reader__);
            pure.database.tree.TreeFactory.Register(-2025357284, ()=> new game.ai.firefx.FireFxCon_SearchTarget(), __game_ai_firefx_firefxcon_searchtarget_reader__);
            pure.database.tree.TreeFactory.Register(-729199358, ()=> new game.ai.firefx.FirefxComposite_Sequence(), __game_ai_firefx_firefxcomposite_sequence_reader__);
            pure.database.tree.TreeFactory.Register(-1273800313, ()=> new game.ai.firefx.FirefxComposite_SequenceSelector(), __game_ai_firefx_firefxcomposite_sequenceselector_reader__);
            pure.database.tree.TreeFactory.Register(-1293970513, ()=> new game.ai.firefx.FirefxComposite_Parallel(), __game_ai_firefx_firefxcomposite_parallel_reader__);
            pure.database.tree.TreeFactory.Register(1430572206, ()=> new game.ai.firefx.FirefxComposite_ParallelSelector(), __game_ai_firefx_firefxcomposite_parallelselector_reader__);
            pure.database.tree.TreeFactory.Register(-471282571, ()=> new game.ai.firefx.FirefxDeco_Time(), __game_ai_firefx_firefxdeco_time_reader__);
            pure.database.tree.TreeFactory.Register(-1995598741, ()=> new game.ai.firefx.FirefxDeco_Random(), __game_ai_firefx_firefxdeco_random_reader__);
            pure.database.tree.TreeFactory.Register(-1991844541, ()=> new game.ai.firefx.FirefxDeco_Repeat(), __game_ai_firefx_firefxdeco_repeat_reader__);
            pure.database.tree.TreeFactory.Register(1037917690, ()=> new game.ai.firefx.FirefxDeco_UntilSuccess(), __game_ai_firefx_firefxdeco_untilsuccess_reader__);
            pure.database.tree.TreeFactory.Register(-1403767308, ()=> new game.ai.firefx.FirefxDeco_UntilFailure(), __game_ai_firefx_firefxdeco_untilfailure_reader__);
            pure.database.tree.TreeFactory.Register(1584548221, ()=> new game.ai.firefx.FirefxDeco_NeverStop(), __game_ai_firefx_firefxdeco_neverstop_reader__);
            // FireFxRoot sits in the middle of its group rather than at the start. Because it is
            // passed a null reader, it is one of the five types with no per-type field reading
            // here.
            pure.database.tree.TreeFactory.Register(-471336310, ()=> new game.ai.firefx.FireFxRoot(), null);
            pure.database.tree.TreeFactory.Register(593244889, ()=> new game.ai.firefx.FireFxHit_AddBuff(), __game_ai_firefx_firefxhit_addbuff_reader__);
            pure.database.tree.TreeFactory.Register(-791087805, ()=> new game.ai.firefx.FireFxHit_Damage(), __game_ai_firefx_firefxhit_damage_reader__);
            pure.database.tree.TreeFactory.Register(-471390014, ()=> new game.ai.firefx.FireFxHit_HitPush(), __game_ai_firefx_firefxhit_hitpush_reader__);
            pure.database.tree.TreeFactory.Register(52056837, ()=> new game.ai.firefx.FireFxHit_IterTargets(), __game_ai_firefx_firefxhit_itertargets_reader__);
            pure.database.tree.TreeFactory.Register(597118466, ()=> new game.ai.firefx.BulletPosition_Area(), __game_ai_firefx_bulletposition_area_reader__);
            pure.database.tree.TreeFactory.Register(1447218993, ()=> new game.ai.firefx.BulletPosition_HostPosition(), __game_ai_firefx_bulletposition_hostposition_reader__);
            pure.database.tree.TreeFactory.Register(597616549, ()=> new game.ai.firefx.BulletPosition_Ring(), __game_ai_firefx_bulletposition_ring_reader__);
            pure.database.tree.TreeFactory.Register(-1191490661, ()=> new game.ai.firefx.BulletPosition_Sector(), __game_ai_firefx_bulletposition_sector_reader__);
            pure.database.tree.TreeFactory.Register(-1860624341, ()=> new game.ai.firefx.BulletEmitter_Normal(), __game_ai_firefx_bulletemitter_normal_reader__);
            pure.database.tree.TreeFactory.Register(-436072503, ()=> new game.ai.firefx.BulletAct_Fly(), __game_ai_firefx_bulletact_fly_reader__);
            // Dialog types: the root with a null reader, then button, content and group nodes,
            // each with a reader.
            pure.database.tree.TreeFactory.Register(-10492972, ()=> new game.ai.dialog.DialogRoot(), null);
            pure.database.tree.TreeFactory.Register(-1946184284, ()=> new game.ai.dialog.Dialog_Button(), __game_ai_dialog_dialog_button_reader__);
            pure.database.tree.TreeFactory.Register(508007495, ()=> new game.ai.dialog.Dialog_Content(), __game_ai_dialog_dialog_content_reader__);
            pure.database.tree.TreeFactory.Register(-335351347, ()=> new game.ai.dialog.Dialog_Group(), __game_ai_dialog_dialog_group_reader__);
            // Panel setting nodes close the list. ChildNormal, ChildManual and OpenToObject share
            // a reader layout of two ShowHidePhase values, and the PanelSetting_Panel reader reads
            // twelve values in a row.
            pure.database.tree.TreeFactory.Register(1890902816, ()=> new game.mediator.setting.PanelSetting_ChildNormal(), __game_mediator_setting_panelsetting_childnormal_reader__);
            pure.database.tree.TreeFactory.Register(1849232895, ()=> new game.mediator.setting.PanelSetting_ChildManual(), __game_mediator_setting_panelsetting_childmanual_reader__);
            pure.database.tree.TreeFactory.Register(2024626997, ()=> new game.mediator.setting.PanelSetting_ChildSelect(), __game_mediator_setting_panelsetting_childselect_reader__);
            pure.database.tree.TreeFactory.Register(-1596821201, ()=> new game.mediator.setting.PanelSetting_ChildStack(), __game_mediator_setting_panelsetting_childstack_reader__);
            pure.database.tree.TreeFactory.Register(-630347106, ()=> new game.mediator.setting.PanelSetting_AutoClose(), __game_mediator_setting_panelsetting_autoclose_reader__);
            pure.database.tree.TreeFactory.Register(1828613706, ()=> new game.mediator.setting.PanelSetting_Duration(), __game_mediator_setting_panelsetting_duration_reader__);
            pure.database.tree.TreeFactory.Register(-1483249278, ()=> new game.mediator.setting.PanelSetting_Lua(), __game_mediator_setting_panelsetting_lua_reader__);
            pure.database.tree.TreeFactory.Register(-1535185404, ()=> new game.mediator.setting.PanelSetting_OpenToObject(), __game_mediator_setting_panelsetting_opentoobject_reader__);
            pure.database.tree.TreeFactory.Register(1263644968, ()=> new game.mediator.setting.PanelSetting_Cull(), __game_mediator_setting_panelsetting_cull_reader__);
            pure.database.tree.TreeFactory.Register(-460501386, ()=> new game.mediator.setting.PanelSetting_TweenScreen(), __game_mediator_setting_panelsetting_tweenscreen_reader__);
            pure.database.tree.TreeFactory.Register(-1123250243, ()=> new game.mediator.setting.PanelSetting_AnimationOnly(), __game_mediator_setting_panelsetting_animationonly_reader__);
            pure.database.tree.TreeFactory.Register(-832406366, ()=> new game.mediator.setting.PanelSetting_Module(), __game_mediator_setting_panelsetting_module_reader__);
            pure.database.tree.TreeFactory.Register(1263629592, ()=> new game.mediator.setting.PanelSetting_Panel(), __game_mediator_setting_panelsetting_panel_reader__);
            // PanelSetting_Root is the last registration and the fifth one with a null reader.
            pure.database.tree.TreeFactory.Register(1264086168, ()=> new game.mediator.setting.PanelSetting_Root(), null);
        }

        /// <summary>
        /// Reader for SceneAct_EnterBossRegion, in the shape every reader in this file follows: it
        /// receives the byte source ba, the string list sp and the node to fill. The reads run in
        /// the exact order written, and that order is the stored layout. Reading a bool then an int
        /// means the data must hold enabled followed by npc; swapping the two lines would misassign
        /// both values and every value read after them.
        /// </summary>
        private static void __dl_ai_scene_sceneact_enterbossregion_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            // Explicit cast: if the node passed in is not a SceneAct_EnterBossRegion, the cast
            // throws InvalidCastException. This reader must therefore stay paired with the lambda
            // that creates this exact type.
            var o = (dorlabex.ai.scene.SceneAct_EnterBossRegion)tree;
            // enabled is read first in every reader in this file, so the first value of each
            // node's data is always a bool.
            o.enabled = ba.ReadBool();
            // npc is a plain int read with no range check. Any stored value, including zero or a
            // negative number, is assigned as it is.
            o.npc = ba.ReadInt();
        }

        /// <summary>
        /// Reads only the enabled flag; this node has no other stored fields.
        /// </summary>
        private static void __dl_ai_scene_sceneact_entersecure_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (dorlabex.ai.scene.SceneAct_EnterSecure)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// Same layout as the EnterBossRegion reader, a bool followed by the int npc. Data written
        /// for either of the two types would therefore read the same way for the other.
        /// </summary>
        private static void __dl_ai_scene_sceneact_exitbossregion_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (dorlabex.ai.scene.SceneAct_ExitBossRegion)tree;
            o.enabled = ba.ReadBool();
            o.npc = ba.ReadInt();
        }

        /// <summary>
        /// Like the EnterSecure reader, it reads only enabled.
        /// </summary>
        private static void __dl_ai_scene_sceneact_exitsecure_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (dorlabex.ai.scene.SceneAct_ExitSecure)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// Reads four values: enabled, the int pool, then two strings with content before prefab.
        /// </summary>
        private static void __dl_ai_scene_sceneact_flytext_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (dorlabex.ai.scene.SceneAct_FlyText)tree;
            o.enabled = ba.ReadBool();
            o.pool = ba.ReadInt();
            // Strings are not read from ba alone. ByteArrayTools.ReadString also receives sp, the
            // same list passed to every reader call, and both content and prefab come through that
            // helper in this order.
            o.content = ByteArrayTools.ReadString(ba, sp);
            o.prefab = ByteArrayTools.ReadString(ba, sp);
        }

        /// <summary>
        /// GuildSiegeCollect and RolandCollect use the same layout: enabled, a lua string, then a
        /// float duration.
        /// </summary>
        private static void __dl_ai_scene_sceneact_guildsiegecollect_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (dorlabex.ai.scene.SceneAct_GuildSiegeCollect)tree;
            o.enabled = ba.ReadBool();
            o.lua = ByteArrayTools.ReadString(ba, sp);
            // duration is read after the string, so the float is taken from ba at the point where
            // ReadString stopped reading.
            o.duration = ba.ReadFloat();
        }

        /// <summary>
        /// Two bools in a row, enabled first and then show. Their order is the only thing that
        /// tells them apart in the data.
        /// </summary>
        private static void __dl_ai_scene_sceneact_hudshowhide_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (dorlabex.ai.scene.SceneAct_HudShowHide)tree;
            o.enabled = ba.ReadBool();
            o.show = ba.ReadBool();
        }

        /// <summary>
        /// Reads enabled and an int region. The PlayerExitRegion reader that follows uses the
        /// identical layout.
        /// </summary>
        private static void __dl_ai_scene_sceneact_playerenterregion_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (dorlabex.ai.scene.SceneAct_PlayerEnterRegion)tree;
            o.enabled = ba.ReadBool();
            o.region = ba.ReadInt();
        }

        /// <summary>
        /// Mirror of the PlayerEnterRegion reader: enabled, then region.
        /// </summary>
        private static void __dl_ai_scene_sceneact_playerexitregion_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (dorlabex.ai.scene.SceneAct_PlayerExitRegion)tree;
            o.enabled = ba.ReadBool();
            o.region = ba.ReadInt();
        }

        /// <summary>
        /// Reads seven values: enabled, prefab, interval, duration, loops, distance and offset.
        /// This reader does not check any of them, so a line out of order would assign wrong values
        /// to several fields without any error here.
        /// </summary>
        private static void __dl_ai_scene_sceneact_playoffsetbullet_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (dorlabex.ai.scene.SceneAct_PlayOffsetBullet)tree;
            o.enabled = ba.ReadBool();
            o.prefab = ByteArrayTools.ReadString(ba, sp);
            // interval and duration are two floats in a row, so only their order tells them apart.
            // loops, an int, sits between duration and the float distance.
            o.interval = ba.ReadFloat();
            o.duration = ba.ReadFloat();
            o.loops = ba.ReadInt();
            o.distance = ba.ReadFloat();
            // offset is read with ByteArrayTools.ReadVec2, which takes only ba and not sp. It is
            // the last value read for this node.
            o.offset = ByteArrayTools.ReadVec2(ba);
        }

        /// <summary>
        /// Two numeric fields sit between three strings: prefab, the float duration, panel, the int
        /// loopTime, and finally animName.
        /// </summary>
        private static void __dl_ai_scene_sceneact_playskeletonanimation_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (dorlabex.ai.scene.SceneAct_PlaySkeletonAnimation)tree;
            o.enabled = ba.ReadBool();
            o.prefab = ByteArrayTools.ReadString(ba, sp);
            o.duration = ba.ReadFloat();
            o.panel = ByteArrayTools.ReadString(ba, sp);
            o.loopTime = ba.ReadInt();
            o.animName = ByteArrayTools.ReadString(ba, sp);
        }

        /// <summary>
        /// Same three reads as the GuildSiegeCollect reader: enabled, lua, duration.
        /// </summary>
        private static void __dl_ai_scene_sceneact_rolandcollect_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (dorlabex.ai.scene.SceneAct_RolandCollect)tree;
            o.enabled = ba.ReadBool();
            o.lua = ByteArrayTools.ReadString(ba, sp);
            o.duration = ba.ReadFloat();
        }

        /// <summary>
        /// Reads enabled and a single panel string through the string helper that takes sp.
        /// </summary>
        private static void __dl_ai_scene_scenenpc_closepanel_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (dorlabex.ai.scene.SceneNpc_ClosePanel)tree;
            o.enabled = ba.ReadBool();
            o.panel = ByteArrayTools.ReadString(ba, sp);
        }

        /// <summary>
        /// Only enabled is stored for this node.
        /// </summary>
        private static void __dl_ai_scene_scenenpc_removeshadow_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (dorlabex.ai.scene.SceneNpc_RemoveShadow)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// Reads enabled, then two strings with luaFile before langTxt, then a float time: four
        /// values in all.
        /// </summary>
        private static void __dl_ai_scene_sceneplot_announce_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (dorlabex.ai.scene.ScenePlot_Announce)tree;
            o.enabled = ba.ReadBool();
            o.luaFile = ByteArrayTools.ReadString(ba, sp);
            o.langTxt = ByteArrayTools.ReadString(ba, sp);
            o.time = ba.ReadFloat();
        }

        /// <summary>
        /// Reads enabled, an int careerId, and then a second bool, value.
        /// </summary>
        private static void __dl_ai_fx_firefxact_checkcareer_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (dorlabex.ai.fx.FireFxAct_CheckCareer)tree;
            o.enabled = ba.ReadBool();
            o.careerId = ba.ReadInt();
            // This second bool follows the int, so the stored sequence for this node is bool, int,
            // bool.
            o.value = ba.ReadBool();
        }

        /// <summary>
        /// Reads enabled, a prefab string and a float duration. The PlaySkeletonAnimation reader
        /// also reads prefab right before duration.
        /// </summary>
        private static void __dl_ai_fx_firefxact_skillname_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (dorlabex.ai.fx.FireFxAct_SkillName)tree;
            o.enabled = ba.ReadBool();
            o.prefab = ByteArrayTools.ReadString(ba, sp);
            o.duration = ba.ReadFloat();
        }

        /// <summary>
        /// Reads only enabled; SceneAct_Dispose has no other stored settings.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_dispose_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_Dispose)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// Like the Dispose reader, it reads nothing past enabled.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_waitrebirth_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_WaitRebirth)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// Composite reader: enabled, a float time, and two enum values. The same four reads appear
        /// in eleven readers in all: the four scene composites, the three personality compositions
        /// and the four fire-effect composites.
        /// </summary>
        private static void __game_ai_scenetree_scenecomposite_sequence_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneComposite_Sequence)tree;
            o.enabled = ba.ReadBool();
            o.time = ba.ReadFloat();
            // Enums are stored as ints and cast directly. A C# enum cast does not check the value,
            // so an int that matches no named TimeScaleType member is still assigned.
            o.timeScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            // returnMode is read the same way, as an int cast to CompositionReturnMode, and is the
            // last value read for this node.
            o.returnMode = (pure.database.tree.CompositionReturnMode)ba.ReadInt();
        }

        /// <summary>
        /// Same four reads as the Sequence reader; only the target type of the cast differs.
        /// </summary>
        private static void __game_ai_scenetree_scenecomposite_sequenceselector_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneComposite_SequenceSelector)tree;
            o.enabled = ba.ReadBool();
            o.time = ba.ReadFloat();
            o.timeScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.returnMode = (pure.database.tree.CompositionReturnMode)ba.ReadInt();
        }

        /// <summary>
        /// Parallel composite, with the same enabled, time, timeScaleType and returnMode sequence.
        /// </summary>
        private static void __game_ai_scenetree_scenecomposite_parallel_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneComposite_Parallel)tree;
            o.enabled = ba.ReadBool();
            o.time = ba.ReadFloat();
            o.timeScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.returnMode = (pure.database.tree.CompositionReturnMode)ba.ReadInt();
        }

        /// <summary>
        /// ParallelSelector composite, again the shared four-value composite layout.
        /// </summary>
        private static void __game_ai_scenetree_scenecomposite_parallelselector_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneComposite_ParallelSelector)tree;
            o.enabled = ba.ReadBool();
            o.time = ba.ReadFloat();
            o.timeScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.returnMode = (pure.database.tree.CompositionReturnMode)ba.ReadInt();
        }

        /// <summary>
        /// Decorator that reads three ints in the order count, min, max. Nothing here relates them,
        /// so a min above max or a negative count is assigned unchanged.
        /// </summary>
        private static void __game_ai_scenetree_scenedeco_repeat_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneDeco_Repeat)tree;
            o.enabled = ba.ReadBool();
            o.count = ba.ReadInt();
            o.min = ba.ReadInt();
            o.max = ba.ReadInt();
        }

        /// <summary>
        /// NeverStop reads only enabled.
        /// </summary>
        private static void __game_ai_scenetree_scenedeco_neverstop_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneDeco_NeverStop)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// Reads enabled, a float duration, a Vec2 durationRange and a TimeScaleType.
        /// FirefxDeco_Time uses this identical sequence, so their data layouts match.
        /// </summary>
        private static void __game_ai_scenetree_scenedeco_wait_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneDeco_Wait)tree;
            o.enabled = ba.ReadBool();
            o.duration = ba.ReadFloat();
            o.durationRange = ByteArrayTools.ReadVec2(ba);
            // The scale type comes last, after the Vec2, and goes through the same unchecked
            // int-to-enum cast as the composite readers.
            o.durationScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
        }

        /// <summary>
        /// UntilSuccess reads only enabled.
        /// </summary>
        private static void __game_ai_scenetree_scenedeco_untilsuccess_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneDeco_UntilSuccess)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// UntilFailure, like UntilSuccess, reads only enabled.
        /// </summary>
        private static void __game_ai_scenetree_scenedeco_untilfailure_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneDeco_UntilFailure)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// Reads enabled, then method as an int cast to ValueCompareType, then a float value. The
        /// personality and fire-effect Random decorators use the same three reads.
        /// </summary>
        private static void __game_ai_scenetree_scenedeco_random_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneDeco_Random)tree;
            o.enabled = ba.ReadBool();
            o.method = (pure.utils.enumeration.ValueCompareType)ba.ReadInt();
            o.value = ba.ReadFloat();
        }

        /// <summary>
        /// CamRelease reads only enabled.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_camrelease_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_CamRelease)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// Reads only enabled for SceneNpc_CallNpcFunc.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_callnpcfunc_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_CallNpcFunc)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// Only the enabled flag is stored for MoveToBirthPlace.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_movetobirthplace_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_MoveToBirthPlace)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// OpenDropBox reads enabled and nothing more.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_opendropbox_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_OpenDropBox)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// SetBirthPlace reads only enabled.
        /// </summary>
        private static void __game_ai_scenetree_scenenpc_setbirthplace_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpc_SetBirthPlace)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// The MagicBox condition reads only enabled.
        /// </summary>
        private static void __game_ai_scenetree_scenenpccon_magicbox_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneNpcCon_MagicBox)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// CallGather reads only enabled.
        /// </summary>
        private static void __game_ai_scenetree_sceneact_callgather_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.scenetree.SceneAct_CallGather)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// Personality composition reader with the same layout as the scene composites: enabled,
        /// time, timeScaleType, returnMode.
        /// </summary>
        private static void __game_ai_personality_personalitycomposition_seq_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.personality.PersonalityComposition_Seq)tree;
            o.enabled = ba.ReadBool();
            o.time = ba.ReadFloat();
            o.timeScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.returnMode = (pure.database.tree.CompositionReturnMode)ba.ReadInt();
        }

        /// <summary>
        /// Same four composite reads, cast to PersonalityComposition_Pal.
        /// </summary>
        private static void __game_ai_personality_personalitycomposition_pal_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.personality.PersonalityComposition_Pal)tree;
            o.enabled = ba.ReadBool();
            o.time = ba.ReadFloat();
            o.timeScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.returnMode = (pure.database.tree.CompositionReturnMode)ba.ReadInt();
        }

        /// <summary>
        /// Selector composition, again enabled, time and two unchecked enum casts.
        /// </summary>
        private static void __game_ai_personality_personalitycomposition_selector_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.personality.PersonalityComposition_Selector)tree;
            o.enabled = ba.ReadBool();
            o.time = ba.ReadFloat();
            o.timeScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.returnMode = (pure.database.tree.CompositionReturnMode)ba.ReadInt();
        }

        /// <summary>
        /// Same three reads as SceneDeco_Random: enabled, a ValueCompareType stored as an int, and
        /// a float value.
        /// </summary>
        private static void __game_ai_personality_personalitydeco_random_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.personality.PersonalityDeco_Random)tree;
            o.enabled = ba.ReadBool();
            o.method = (pure.utils.enumeration.ValueCompareType)ba.ReadInt();
            o.value = ba.ReadFloat();
        }

        /// <summary>
        /// The alarm message iterator reads only enabled.
        /// </summary>
        private static void __game_ai_personality_each_personality_iteralarmmessage_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.personality.each.Personality_IterAlarmMessage)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// The attack message iterator, like the alarm one, reads only enabled.
        /// </summary>
        private static void __game_ai_personality_each_personality_iterattackmessage_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.personality.each.Personality_IterAttackMessage)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// The help message iterator reads only enabled.
        /// </summary>
        private static void __game_ai_personality_each_personality_iterhelpmessage_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.personality.each.Personality_IterHelpMessage)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// The OnHit condition reads only enabled.
        /// </summary>
        private static void __game_ai_personality_condition_personality_onhit_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.personality.condition.Personality_OnHit)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// The Attack action reads only enabled.
        /// </summary>
        private static void __game_ai_personality_actions_personality_attack_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.personality.actions.Personality_Attack)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// CallHelp reads only enabled.
        /// </summary>
        private static void __game_ai_personality_actions_personality_callhelp_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.personality.actions.Personality_CallHelp)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// Flee reads only enabled.
        /// </summary>
        private static void __game_ai_personality_actions_personality_flee_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.personality.actions.Personality_Flee)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// GoHelp reads only enabled.
        /// </summary>
        private static void __game_ai_personality_actions_personality_gohelp_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.personality.actions.Personality_GoHelp)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// ClearTargets reads only enabled.
        /// </summary>
        private static void __game_ai_firefx_firefxact_cleartargets_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FireFxAct_ClearTargets)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// Fire-effect composite with the shared composite layout: enabled, time, timeScaleType,
        /// returnMode.
        /// </summary>
        private static void __game_ai_firefx_firefxcomposite_sequence_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FirefxComposite_Sequence)tree;
            o.enabled = ba.ReadBool();
            o.time = ba.ReadFloat();
            o.timeScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.returnMode = (pure.database.tree.CompositionReturnMode)ba.ReadInt();
        }

        /// <summary>
        /// Same four reads, cast to FirefxComposite_SequenceSelector.
        /// </summary>
        private static void __game_ai_firefx_firefxcomposite_sequenceselector_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FirefxComposite_SequenceSelector)tree;
            o.enabled = ba.ReadBool();
            o.time = ba.ReadFloat();
            o.timeScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.returnMode = (pure.database.tree.CompositionReturnMode)ba.ReadInt();
        }

        /// <summary>
        /// Parallel fire-effect composite, identical read sequence.
        /// </summary>
        private static void __game_ai_firefx_firefxcomposite_parallel_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FirefxComposite_Parallel)tree;
            o.enabled = ba.ReadBool();
            o.time = ba.ReadFloat();
            o.timeScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.returnMode = (pure.database.tree.CompositionReturnMode)ba.ReadInt();
        }

        /// <summary>
        /// ParallelSelector fire-effect composite, identical read sequence.
        /// </summary>
        private static void __game_ai_firefx_firefxcomposite_parallelselector_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FirefxComposite_ParallelSelector)tree;
            o.enabled = ba.ReadBool();
            o.time = ba.ReadFloat();
            o.timeScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
            o.returnMode = (pure.database.tree.CompositionReturnMode)ba.ReadInt();
        }

        /// <summary>
        /// Same four reads as SceneDeco_Wait: enabled, duration, the Vec2 durationRange, then
        /// durationScaleType as an unchecked enum cast.
        /// </summary>
        private static void __game_ai_firefx_firefxdeco_time_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FirefxDeco_Time)tree;
            o.enabled = ba.ReadBool();
            o.duration = ba.ReadFloat();
            o.durationRange = ByteArrayTools.ReadVec2(ba);
            o.durationScaleType = (pure.utils.timeScale.TimeScaleType)ba.ReadInt();
        }

        /// <summary>
        /// Same three reads as the scene and personality Random decorators: enabled, method, value.
        /// </summary>
        private static void __game_ai_firefx_firefxdeco_random_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FirefxDeco_Random)tree;
            o.enabled = ba.ReadBool();
            o.method = (pure.utils.enumeration.ValueCompareType)ba.ReadInt();
            o.value = ba.ReadFloat();
        }

        /// <summary>
        /// Same count, min, max int sequence as SceneDeco_Repeat, with no ordering check between
        /// min and max.
        /// </summary>
        private static void __game_ai_firefx_firefxdeco_repeat_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FirefxDeco_Repeat)tree;
            o.enabled = ba.ReadBool();
            o.count = ba.ReadInt();
            o.min = ba.ReadInt();
            o.max = ba.ReadInt();
        }

        /// <summary>
        /// Reads only enabled.
        /// </summary>
        private static void __game_ai_firefx_firefxdeco_untilsuccess_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FirefxDeco_UntilSuccess)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// Reads only enabled.
        /// </summary>
        private static void __game_ai_firefx_firefxdeco_untilfailure_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FirefxDeco_UntilFailure)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// Reads only enabled.
        /// </summary>
        private static void __game_ai_firefx_firefxdeco_neverstop_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.ai.firefx.FirefxDeco_NeverStop)tree;
            o.enabled = ba.ReadBool();
        }

        /// <summary>
        /// Reads enabled, then two ShowHidePhase values with showPhase before hidePhase. The
        /// ChildManual and OpenToObject readers repeat this exact sequence.
        /// </summary>
        private static void __game_mediator_setting_panelsetting_childnormal_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.mediator.setting.PanelSetting_ChildNormal)tree;
            o.enabled = ba.ReadBool();
            // Both phases are int casts without validation, so swapping these two lines would
            // silently exchange the show and hide settings.
            o.showPhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.hidePhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
        }

        /// <summary>
        /// Same three reads as the ChildNormal reader.
        /// </summary>
        private static void __game_mediator_setting_panelsetting_childmanual_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.mediator.setting.PanelSetting_ChildManual)tree;
            o.enabled = ba.ReadBool();
            o.showPhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.hidePhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
        }

        /// <summary>
        /// Same enabled, showPhase, hidePhase sequence as the two child settings readers.
        /// </summary>
        private static void __game_mediator_setting_panelsetting_opentoobject_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.mediator.setting.PanelSetting_OpenToObject)tree;
            o.enabled = ba.ReadBool();
            o.showPhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
            o.hidePhase = (game.mediator.enums.ShowHidePhase)ba.ReadInt();
        }

        /// <summary>
        /// The longest reader here, with twelve reads in a row: enabled, mediatorName,
        /// mediatorType, automatic, layer, sceneType, lifeMode, extraPrefab, prefab, loadInstant,
        /// prefabIsRoot and disableOnDebuging.
        /// </summary>
        private static void __game_mediator_setting_panelsetting_panel_reader__(IByteReader ba, IList<string> sp, pure.database.tree.TreeCore tree) {
            var o = (game.mediator.setting.PanelSetting_Panel)tree;
            o.enabled = ba.ReadBool();
            // mediatorName, and later layer and prefab, are the three strings read through the
            // helper that takes sp.
            o.mediatorName = ByteArrayTools.ReadString(ba, sp);
            // Four enum fields are read as unchecked int casts: mediatorType and automatic here,
            // and sceneType and lifeMode after layer.
            o.mediatorType = (game.mediator.enums.MediatorType)ba.ReadInt();
            o.automatic = (game.mediator.enums.PanelAutomatic)ba.ReadInt();
            o.layer = ByteArrayTools.ReadString(ba, sp);
            o.sceneType = (game.scene.SceneType)ba.ReadInt();
            o.lifeMode = (pure.assetdb.AssetLife)ba.ReadInt();
            // extraPrefab is read before prefab. The reader reads prefab whatever extraPrefab
            // holds, so the prefab string must be present in the data either way.
            o.extraPrefab = ba.ReadBool();
            o.prefab = ByteArrayTools.ReadString(ba, sp);
            // The last three values are bools, read as loadInstant, prefabIsRoot and
            // disableOnDebuging in that order, so only their position separates them.
            o.loadInstant = ba.ReadBool();
            o.prefabIsRoot = ba.ReadBool();
            o.disableOnDebuging = ba.ReadBool();
        }

    }
}
