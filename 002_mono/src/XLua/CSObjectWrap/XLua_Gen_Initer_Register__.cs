using System;
using System.Collections.Generic;
using XLua;
namespace XLua.CSObjectWrap
{
    public class XLua_Gen_Initer_Register__
	{
        
        /// <summary>
        /// Core engine value and object types come first, then the game's UI, scene, data and
        /// server-bridge types. DelayWrapLoader only stores the register delegate for a type; the
        /// generated __Register runs the first time Lua touches that type. A type that never
        /// appears in a script therefore costs nothing beyond this table entry.
        /// </summary>
        static void wrapInit0(LuaEnv luaenv, ObjectTranslator translator)
		{
			// System.Object has its own wrap. Members common to every C# object, such as ToString,
			// Equals and GetType, therefore reach Lua through this entry and do not need to be
			// repeated in each per-type wrap.
			translator.DelayWrapLoader(typeof(object), SystemObjectWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Object), UnityEngineObjectWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Vector2), UnityEngineVector2Wrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Vector3), UnityEngineVector3Wrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Vector4), UnityEngineVector4Wrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Quaternion), UnityEngineQuaternionWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Color), UnityEngineColorWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Ray), UnityEngineRayWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Bounds), UnityEngineBoundsWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Ray2D), UnityEngineRay2DWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Time), UnityEngineTimeWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.GameObject), UnityEngineGameObjectWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Component), UnityEngineComponentWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Behaviour), UnityEngineBehaviourWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Transform), UnityEngineTransformWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Resources), UnityEngineResourcesWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.TextAsset), UnityEngineTextAssetWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Keyframe), UnityEngineKeyframeWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.AnimationCurve), UnityEngineAnimationCurveWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.AnimationClip), UnityEngineAnimationClipWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.MonoBehaviour), UnityEngineMonoBehaviourWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Renderer), UnityEngineRendererWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Mathf), UnityEngineMathfWrap.__Register);
			// Generic types are registered per closed form. List<int> here is a different key from
			// any other List<T>, so a list with another element type needs its own generated wrap
			// and its own line in this list.
			translator.DelayWrapLoader(typeof(System.Collections.Generic.List<int>), SystemCollectionsGenericList_1_SystemInt32_Wrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Debug), UnityEngineDebugWrap.__Register);
			translator.DelayWrapLoader(typeof(System.Collections.Generic.IList<object>), SystemCollectionsGenericIList_1_SystemObject_Wrap.__Register);
			translator.DelayWrapLoader(typeof(System.Collections.Generic.IList<double>), SystemCollectionsGenericIList_1_SystemDouble_Wrap.__Register);
			translator.DelayWrapLoader(typeof(mono.ui.AvatarImage3D), monouiAvatarImage3DWrap.__Register);
			translator.DelayWrapLoader(typeof(mono.ui.UIChatMove), monouiUIChatMoveWrap.__Register);
            translator.DelayWrapLoader(typeof(mono.ui.utils.UITween), monouiutilsUITweenWrap.__Register);
			translator.DelayWrapLoader(typeof(mono.ui.elements.Pressable), monouielementsPressableWrap.__Register);
			translator.DelayWrapLoader(typeof(mono.ui.controls.UIDataPane), monouicontrolsUIDataPaneWrap.__Register);
			translator.DelayWrapLoader(typeof(mono.ui.controls.UIEffect), monouicontrolsUIEffectWrap.__Register);
			translator.DelayWrapLoader(typeof(mono.ui.controls.UIItemPane), monouicontrolsUIItemPaneWrap.__Register);
			translator.DelayWrapLoader(typeof(mono.ui.controls.UITextInput), monouicontrolsUITextInputWrap.__Register);
			translator.DelayWrapLoader(typeof(mono.scene.Teleport), monosceneTeleportWrap.__Register);
			translator.DelayWrapLoader(typeof(mono.data.NpcFuncSell), monodataNpcFuncSellWrap.__Register);
			translator.DelayWrapLoader(typeof(mono.data.NpcFuncWash), monodataNpcFuncWashWrap.__Register);
			translator.DelayWrapLoader(typeof(mono.boss.BridgeMonsterSync), monobossBridgeMonsterSyncWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.UI.AnimatorController), dlUIAnimatorControllerWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.UI.BossBlood), dlUIBossBloodWrap.__Register);
            translator.DelayWrapLoader(typeof(dorlabex.UI.BossBloodSprite), dlUIBossBloodSpriteWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.UI.EventGroup), dlUIEventGroupWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.runtime.DeviceInfo), dlruntimeDeviceInfoWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.server.BattleFieldDragonInvasion), dlserverBattleFieldDragonInvasionWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.server.BridgeFieldArena), dlserverBridgeFieldArenaWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.server.BattleFieldBloodCastle), dlserverBattleFieldBloodCastleWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.server.BattleFieldChaosFortress), dlserverBattleFieldChaosFortressWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.server.BattleFieldHeroBrawling), dlserverBattleFieldHeroBrawlingWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.server.BattleFieldImperialFortress), dlserverBattleFieldImperialFortressWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.server.BattleFieldRolandBridge), dlserverBattleFieldRolandBridgeWrap.__Register);
		}
		
        static void wrapInit1(LuaEnv luaenv, ObjectTranslator translator)
		{
			translator.DelayWrapLoader(typeof(dorlabex.server.BattleGuildSiegeBridge), dlserverBattleGuildSiegeBridgeWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.server.BridgeFieldEscort), dlserverBridgeFieldEscortWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.server.RolandThroneBridge), dlserverRolandThroneBridgeWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.lua.BridgeLuaScene), dlluaBridgeLuaSceneWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.entity.impl.EntityVisibiltyManager), dlentityimplEntityVisibiltyManagerWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.ai.Action_DisplayPrefab), dlaiAction_DisplayPrefabWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.ai.Action_FlyExp), dlaiAction_FlyExpWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.ai.Action_NpcTombStone), dlaiAction_NpcTombStoneWrap.__Register);
			translator.DelayWrapLoader(typeof(dorlabex.ai.Action_SkillName), dlaiAction_SkillNameWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.utils.tween.EasePathType), pureutilstweenEasePathTypeWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.utils.tween.EaseType), pureutilstweenEaseTypeWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.utils.tween.TweenCore), pureutilstweenTweenCoreWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.utils.tween.TweenData), pureutilstweenTweenDataWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.utils.tween.TweenDirection), pureutilstweenTweenDirectionWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.utils.tween.TweenGroup), pureutilstweenTweenGroupWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.utils.tween.TweenGroupMode), pureutilstweenTweenGroupModeWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.utils.tween.TweenParamater), pureutilstweenTweenParamaterWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.utils.tween.TweenState), pureutilstweenTweenStateWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.utils.tween.TweenTargetMode), pureutilstweenTweenTargetModeWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.utils.tween.TweenWait), pureutilstweenTweenWaitWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.utils.tween.extension.TweenComponentExtensions), pureutilstweenextensionTweenComponentExtensionsWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.utils.tween.extension.TweenRectTransformExtentions), pureutilstweenextensionTweenRectTransformExtentionsWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.utils.memory.ReportAsset), pureutilsmemoryReportAssetWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.utils.mathTools.HashCode), pureutilsmathToolsHashCodeWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.utils.input.ButtonStatus), pureutilsinputButtonStatusWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.utils.fileTools.Encruption), pureutilsfileToolsEncruptionWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.ui.MovieEvent), pureuiMovieEventWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.ui.PMovieClip_Dll), pureuiPMovieClip_DllWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.ui.PMoviePlayer_Dll), pureuiPMoviePlayer_DllWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.ui.RectTransformExtensions), pureuiRectTransformExtensionsWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.ui.UITweenData), pureuiUITweenDataWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.ui.UITweenParameter), pureuiUITweenParameterWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.stateMachine.machine.TransitionContext), purestateMachinemachineTransitionContextWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.record.RecordManager), purerecordRecordManagerWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.net.LuaHttp), purenetLuaHttpWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.native.NativeManager), purenativeNativeManagerWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.database.LocalData), puredatabaseLocalDataWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.database.ProtoVerion_Dll), puredatabaseProtoVerion_DllWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.cpp.CppSensitive), purecppCppSensitiveWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.assetdb.IconUtils), pureassetdbIconUtilsWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.assetdb.VersionData), pureassetdbVersionDataWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.assetdb.VersionGroup), pureassetdbVersionGroupWrap.__Register);
			// Nested types are keyed by their full nested Type, so the outer type's wrap does not
			// cover them. Each nested enum or class that scripts use needs its own entry, as shown
			// for NumberChangeMode, Direction and History.
			translator.DelayWrapLoader(typeof(pure.ui.NumberField_Dll.NumberChangeMode), pureuiNumberField_DllNumberChangeModeWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.ui.PRepeatImage_Dll.Direction), pureuiPRepeatImage_DllDirectionWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.database.ProtoVerion_Dll.History), puredatabaseProtoVerion_DllHistoryWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ui.FlyTextManager), gameuiFlyTextManagerWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ui.ItemPane_Dll), gameuiItemPane_DllWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ui.ListAction), gameuiListActionWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ui.ListEvent), gameuiListEventWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ui.LogManager), gameuiLogManagerWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ui.LuaUIBridge), gameuiLuaUIBridgeWrap.__Register);
		}
		
        static void wrapInit2(LuaEnv luaenv, ObjectTranslator translator)
		{
			translator.DelayWrapLoader(typeof(game.ui.MapManager), gameuiMapManagerWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ui.RichEmoFactory), gameuiRichEmoFactoryWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ui.ScrollVO), gameuiScrollVOWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ui.SelectableItemBase), gameuiSelectableItemBaseWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ui.UIDataPane_Dll), gameuiUIDataPane_DllWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ui.UIRendererBase), gameuiUIRendererBaseWrap.__Register);
			translator.DelayWrapLoader(typeof(game.tutor.ArrowQueue), gametutorArrowQueueWrap.__Register);
			translator.DelayWrapLoader(typeof(game.tutor.TutorCenter), gametutorTutorCenterWrap.__Register);
			translator.DelayWrapLoader(typeof(game.scene.SceneManager), gamesceneSceneManagerWrap.__Register);
			translator.DelayWrapLoader(typeof(game.scene.SceneSpecialMode), gamesceneSceneSpecialModeWrap.__Register);
			translator.DelayWrapLoader(typeof(game.mono.range.SightData), gamemonorangeSightDataWrap.__Register);
			translator.DelayWrapLoader(typeof(game.mono.data.npc.NpcItem), gamemonodatanpcNpcItemWrap.__Register);
			translator.DelayWrapLoader(typeof(game.mediator.BaseMediator), gamemediatorBaseMediatorWrap.__Register);
			translator.DelayWrapLoader(typeof(game.mediator.MediatorCore), gamemediatorMediatorCoreWrap.__Register);
			translator.DelayWrapLoader(typeof(game.mediator.PanelManager), gamemediatorPanelManagerWrap.__Register);
			translator.DelayWrapLoader(typeof(game.mediator.SimpleView), gamemediatorSimpleViewWrap.__Register);
			translator.DelayWrapLoader(typeof(game.mediator.TempMediator), gamemediatorTempMediatorWrap.__Register);
			translator.DelayWrapLoader(typeof(game.mediator.setting.PanelCellType), gamemediatorsettingPanelCellTypeWrap.__Register);
			translator.DelayWrapLoader(typeof(game.manager.EntityManager), gamemanagerEntityManagerWrap.__Register);
			translator.DelayWrapLoader(typeof(game.manager.SoundManager), gamemanagerSoundManagerWrap.__Register);
			translator.DelayWrapLoader(typeof(game.lua.BridgeCallAsset), gameluaBridgeCallAssetWrap.__Register);
			translator.DelayWrapLoader(typeof(game.lua.BridgeCallBuff), gameluaBridgeCallBuffWrap.__Register);
			translator.DelayWrapLoader(typeof(game.lua.BridgeCallEntity), gameluaBridgeCallEntityWrap.__Register);
			translator.DelayWrapLoader(typeof(game.lua.BridgeCallSearch), gameluaBridgeCallSearchWrap.__Register);
			translator.DelayWrapLoader(typeof(game.lua.BridgeLuaMissionManager), gameluaBridgeLuaMissionManagerWrap.__Register);
			translator.DelayWrapLoader(typeof(game.lua.StationManager), gameluaStationManagerWrap.__Register);
			translator.DelayWrapLoader(typeof(game.lua.WorldBossCreator_Template), gameluaWorldBossCreator_TemplateWrap.__Register);
			translator.DelayWrapLoader(typeof(game.entry.BackgroundLoader), gameentryBackgroundLoaderWrap.__Register);
			translator.DelayWrapLoader(typeof(game.entry.VersionRotateBridge), gameentryVersionRotateBridgeWrap.__Register);
			translator.DelayWrapLoader(typeof(game.entry.mark.AppMark), gameentrymarkAppMarkWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.personality.NpcPropertyUnit), gameaipersonalityNpcPropertyUnitWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.machine.AttackSkillMessage), gameaimachineAttackSkillMessageWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.machine.HostTaskManager), gameaimachineHostTaskManagerWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.machine.PathGuideManager), gameaimachinePathGuideManagerWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.machine.vo.AnimVO), gameaimachinevoAnimVOWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.machine.vo.ComboVO), gameaimachinevoComboVOWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.machine.vo.DamageCalc), gameaimachinevoDamageCalcWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.machine.vo.FightResult), gameaimachinevoFightResultWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.machine.vo.FxBuffVO), gameaimachinevoFxBuffVOWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.machine.vo.SkillCeoffModifier), gameaimachinevoSkillCeoffModifierWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.machine.vo.SkillRetrieverInfo), gameaimachinevoSkillRetrieverInfoWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.entity.LuaEntity), gameaientityLuaEntityWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.entity.OperationCode), gameaientityOperationCodeWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.entity.OperationSource), gameaientityOperationSourceWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.entity.OperationVO), gameaientityOperationVOWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.entity.RenderPartPrefab), gameaientityRenderPartPrefabWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.entity.RenderSlot), gameaientityRenderSlotWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_AIMode), gameaiclientAction_AIModeWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_Animation), gameaiclientAction_AnimationWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_AutoMode), gameaiclientAction_AutoModeWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_BoneVisible), gameaiclientAction_BoneVisibleWrap.__Register);
		}
		
        static void wrapInit3(LuaEnv luaenv, ObjectTranslator translator)
		{
			translator.DelayWrapLoader(typeof(game.ai.client.Action_BuffControl), gameaiclientAction_BuffControlWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_BuffShow), gameaiclientAction_BuffShowWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_BulletAdd), gameaiclientAction_BulletAddWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_BulletBind), gameaiclientAction_BulletBindWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_BulletLighten), gameaiclientAction_BulletLightenWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_BulletTransform), gameaiclientAction_BulletTransformWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_DeadFall), gameaiclientAction_DeadFallWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_FireDone), gameaiclientAction_FireDoneWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_HitColor), gameaiclientAction_HitColorWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_HitInfo), gameaiclientAction_HitInfoWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_IOLock), gameaiclientAction_IOLockWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_PhysicMode), gameaiclientAction_PhysicModeWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_RemoveEntity), gameaiclientAction_RemoveEntityWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_ShaderSlot), gameaiclientAction_ShaderSlotWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_SkillLocate), gameaiclientAction_SkillLocateWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_SpeakBubble), gameaiclientAction_SpeakBubbleWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_SpeedMulti), gameaiclientAction_SpeedMultiWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_TerrainLayer), gameaiclientAction_TerrainLayerWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_TimeScale), gameaiclientAction_TimeScaleWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.client.Action_Transform), gameaiclientAction_TransformWrap.__Register);
			// Base types such as ValueType, Enum, ScriptableObject, UIBehaviour and Selectable are
			// listed too. When Lua looks up a member on a derived type, the translator can then
			// load the base's wrap on demand, so inherited members resolve on the base type
			// without being copied into each derived wrap.
			translator.DelayWrapLoader(typeof(System.ValueType), SystemValueTypeWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.Motion), UnityEngineMotionWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ui.AvatarImage3D_Dll), gameuiAvatarImage3D_DllWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ui.Graphic3D), gameuiGraphic3DWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.EventSystems.UIBehaviour), UnityEngineEventSystemsUIBehaviourWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.ui.UITween_Dll), pureuiUITween_DllWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.ui.PPressable_Dll), pureuiPPressable_DllWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.UI.Selectable), UnityEngineUISelectableWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ui.UIEffect_Dll), gameuiUIEffect_DllWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ui.UITextInput_Dll), gameuiUITextInput_DllWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.ui.UICore), pureuiUICoreWrap.__Register);
			translator.DelayWrapLoader(typeof(game.mono.mono.Teleport_Dll), gamemonomonoTeleport_DllWrap.__Register);
			translator.DelayWrapLoader(typeof(game.mono.mono.AwakableMono), gamemonomonoAwakableMonoWrap.__Register);
			translator.DelayWrapLoader(typeof(game.mono.data.npc.NpcFuncData), gamemonodatanpcNpcFuncDataWrap.__Register);
			translator.DelayWrapLoader(typeof(System.Enum), SystemEnumWrap.__Register);
			translator.DelayWrapLoader(typeof(UnityEngine.ScriptableObject), UnityEngineScriptableObjectWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ui.ItemPaneCore), gameuiItemPaneCoreWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ui.BaseDataPane), gameuiBaseDataPaneWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ui.BaseScrollPane), gameuiBaseScrollPaneWrap.__Register);
			translator.DelayWrapLoader(typeof(game.mediator.GameMediator), gamemediatorGameMediatorWrap.__Register);
			translator.DelayWrapLoader(typeof(game.ai.entity.ModelEntity), gameaientityModelEntityWrap.__Register);
			// ComplexEntity and Entity come last, after types that appear to derive from them.
			// Order within the list does not affect lookup, because every loader is stored under
			// its own key and only runs when its type is first used from Lua.
			translator.DelayWrapLoader(typeof(pure.stateMachine.core.ComplexEntity), purestateMachinecoreComplexEntityWrap.__Register);
			translator.DelayWrapLoader(typeof(pure.stateMachine.core.Entity), purestateMachinecoreEntityWrap.__Register);
		}
		
		
		/// <summary>
		/// Called once per LuaEnv through the initer list. It registers every delayed wrap loader
		/// first and then the interface bridge creators. Both kinds of call only fill lookup tables
		/// keyed by Type; no wrap code runs here, so startup cost grows with the number of entries,
		/// not with the size of the wrapped types.
		/// </summary>
		static void Init(LuaEnv luaenv, ObjectTranslator translator)
		{
            
			
			// The four wrapInit groups run in sequence and only split one long registration list
			// into smaller methods. Since each entry is keyed by its own Type, the grouping and
			// the order between groups carry no meaning. A new type can go into any group, or into
			// a new wrapInitN that is also called from here.
			wrapInit0(luaenv, translator);
			
			
			wrapInit1(luaenv, translator);
			
			
			wrapInit2(luaenv, translator);
			
			
			wrapInit3(luaenv, translator);
			
			
			
			
			// Bridge creators let a Lua table stand in for a C# interface. When a Lua value is
			// passed where one of these interface types is expected, the translator calls the
			// matching __Create to build an adapter that forwards each interface member to the
			// table's fields. An interface missing from this list can be wrapped for calls from
			// Lua, but a Lua table cannot be handed to C# as an implementation of it.
			translator.AddInterfaceBridgeCreator(typeof(System.Collections.IEnumerator), SystemCollectionsIEnumeratorBridge.__Create);
			
			
			// IList<object> and IList<double> appear twice: as delayed wrap loaders in wrapInit0,
			// so Lua can call methods on C# lists, and here as bridges, so Lua tables can be
			// passed in as lists. The two registrations serve opposite directions and are
			// independent; removing one does not disable the other.
			translator.AddInterfaceBridgeCreator(typeof(System.Collections.Generic.IList<object>), SystemCollectionsGenericIList_1_SystemObject_Bridge.__Create);
			
			
			translator.AddInterfaceBridgeCreator(typeof(System.Collections.Generic.IList<double>), SystemCollectionsGenericIList_1_SystemDouble_Bridge.__Create);
			
			
			// IList<UnityEngine.Object> has a bridge here but no delayed wrap loader in the groups
			// above. Lua can therefore supply such a list to C#, while calls from Lua on a C#
			// instance of this interface go through whatever the translator falls back to for
			// unregistered types.
			translator.AddInterfaceBridgeCreator(typeof(System.Collections.Generic.IList<UnityEngine.Object>), SystemCollectionsGenericIList_1_UnityEngineObject_Bridge.__Create);
			
			
			translator.AddInterfaceBridgeCreator(typeof(dorlabex.ai.scene.IPlotAnnouncePanel), dlaisceneIPlotAnnouncePanelBridge.__Create);
			
			
			// ILuaAction and ILuaActionCallBack are the hooks through which script code takes the
			// place of C# state-machine actions and their callbacks. Removing either line stops
			// Lua tables from converting to that interface at the call site.
			translator.AddInterfaceBridgeCreator(typeof(pure.stateMachine.ILuaAction), purestateMachineILuaActionBridge.__Create);
			
			
			translator.AddInterfaceBridgeCreator(typeof(pure.lua.ILuaActionCallBack), pureluaILuaActionCallBackBridge.__Create);
			
			
			translator.AddInterfaceBridgeCreator(typeof(game.ui.ISpaceSkillListener), gameuiISpaceSkillListenerBridge.__Create);
			
			
			translator.AddInterfaceBridgeCreator(typeof(game.tutor.ITutorNode), gametutorITutorNodeBridge.__Create);
			
			
			translator.AddInterfaceBridgeCreator(typeof(game.scene.ISceneData), gamesceneISceneDataBridge.__Create);
			
			
			translator.AddInterfaceBridgeCreator(typeof(game.mediator.ILuaBar), gamemediatorILuaBarBridge.__Create);
			
			
			translator.AddInterfaceBridgeCreator(typeof(game.lua.IEpisode), gameluaIEpisodeBridge.__Create);
			
			
			translator.AddInterfaceBridgeCreator(typeof(game.ai.scenetree.IPlotPanel), gameaiscenetreeIPlotPanelBridge.__Create);
			
			
			translator.AddInterfaceBridgeCreator(typeof(game.ai.scenetree.IPlotSpeakPanel), gameaiscenetreeIPlotSpeakPanelBridge.__Create);
			
			
			translator.AddInterfaceBridgeCreator(typeof(game.ai.machine.vo.IAttackSource), gameaimachinevoIAttackSourceBridge.__Create);
			
			
			translator.AddInterfaceBridgeCreator(typeof(game.ai.entity.IDropData), gameaientityIDropDataBridge.__Create);
			
			
		}
		
		/// <summary>
		/// Static constructor: runs once, before the first use of this type, and hooks Init into
		/// every LuaEnv created from then on. InternalGlobalsWrap.Initialize runs first so its
		/// setup is done before any LuaEnv can invoke Init. Touching any static member of this
		/// class is enough to trigger it, so nothing else needs to call it explicitly.
		/// </summary>
		static XLua_Gen_Initer_Register__()
		{
		    InternalGlobalsWrap.Initialize();
		    // AddIniter only records the delegate; Init itself runs later, once per LuaEnv, with
		    // that environment's own ObjectTranslator. Each environment therefore gets its own
		    // table of delayed loaders and bridge creators, and registrations made for one
		    // environment never leak into another.
		    XLua.LuaEnv.AddIniter(Init);
		}
		
	}
	
    
    
    
}
