/*
 * Binds conversion routines between Lua and C# for a fixed set of game, AI, tween, input and UI
 * types onto a WrapPusher translator. The nested class's static Init receives a general
 * ObjectTranslator, narrows it to WrapPusher, and then gives that translator one set of delegates
 * per type. Forty-eight types get push, get and update routines together, and four get only a get
 * routine through RegisterCaster. Every delegate is a method group on the same tmpTranslator
 * instance, so all registrations are bound to that one translator object. Nothing here takes
 * effect until Init is called with a translator.
 */
using System;
namespace XLua
{
    public sealed partial class WrapPusher : ObjectTranslator
    {
        private partial class IniterAdderdlaiAction_DisplayPrefab
        {
            /// <summary>
            /// Init is declared on the base ObjectTranslator type but only does work for a
            /// WrapPusher. Calling it more than once repeats every registration below, and the
            /// outcome of that depends on how the register methods treat a type they already hold.
            /// </summary>
            static void Init(LuaEnv luaenv, ObjectTranslator translator)
            {
                // The as operator yields null instead of throwing when the runtime object is not a
                // WrapPusher, and the next line relies on that.
                WrapPusher tmpTranslator = translator as WrapPusher;
                // Every delegate below is an instance method of WrapPusher, so a translator of any
                // other class cannot supply them. In that case Init registers nothing at all and
                // returns without an error.
                if (tmpTranslator == null) return;
                
                // Each call pairs one type argument with three method groups: a Push and an Update
                // method named after that type, and Get. Get is an overloaded name, and C# method
                // group conversion picks the overload that fits the delegate type fixed by the
                // generic parameter. For T = dorlabex.ai.Action_DisplayPrefab, Get binds to the
                // overload for that type. A type with no matching Get overload fails to compile
                // here rather than at run time.
                tmpTranslator.RegisterPushAndGetAndUpdate<dorlabex.ai.Action_DisplayPrefab>(tmpTranslator.PushdlaiAction_DisplayPrefab,tmpTranslator.Get,tmpTranslator.UpdatedlaiAction_DisplayPrefab);
                tmpTranslator.RegisterPushAndGetAndUpdate<dorlabex.ai.Action_SkillName>(tmpTranslator.PushdlaiAction_SkillName,tmpTranslator.Get,tmpTranslator.UpdatedlaiAction_SkillName);
                // The tween types use the same three-part pattern. Each Push and Update name
                // spells out the namespace path with the dots removed, so
                // pure.utils.tween.EaseType becomes PushpureutilstweenEaseType and
                // UpdatepureutilstweenEaseType.
                tmpTranslator.RegisterPushAndGetAndUpdate<pure.utils.tween.EaseType>(tmpTranslator.PushpureutilstweenEaseType,tmpTranslator.Get,tmpTranslator.UpdatepureutilstweenEaseType);
                tmpTranslator.RegisterPushAndGetAndUpdate<pure.utils.tween.TweenGroupMode>(tmpTranslator.PushpureutilstweenTweenGroupMode,tmpTranslator.Get,tmpTranslator.UpdatepureutilstweenTweenGroupMode);
                tmpTranslator.RegisterPushAndGetAndUpdate<pure.utils.tween.TweenParamater>(tmpTranslator.PushpureutilstweenTweenParamater,tmpTranslator.Get,tmpTranslator.UpdatepureutilstweenTweenParamater);
                tmpTranslator.RegisterPushAndGetAndUpdate<pure.utils.tween.TweenState>(tmpTranslator.PushpureutilstweenTweenState,tmpTranslator.Get,tmpTranslator.UpdatepureutilstweenTweenState);
                // This HashCode is the pure.utils.mathTools type, not System.HashCode, because the
                // full namespace is written out even though System is imported above.
                tmpTranslator.RegisterPushAndGetAndUpdate<pure.utils.mathTools.HashCode>(tmpTranslator.PushpureutilsmathToolsHashCode,tmpTranslator.Get,tmpTranslator.UpdatepureutilsmathToolsHashCode);
                tmpTranslator.RegisterPushAndGetAndUpdate<pure.utils.input.ButtonStatus>(tmpTranslator.PushpureutilsinputButtonStatus,tmpTranslator.Get,tmpTranslator.UpdatepureutilsinputButtonStatus);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.scene.SceneSpecialMode>(tmpTranslator.PushgamesceneSceneSpecialMode,tmpTranslator.Get,tmpTranslator.UpdategamesceneSceneSpecialMode);
                // The game.ai registrations follow, grouped by namespace: personality, machine,
                // machine.vo, entity and client.
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.personality.NpcPropertyUnit>(tmpTranslator.PushgameaipersonalityNpcPropertyUnit,tmpTranslator.Get,tmpTranslator.UpdategameaipersonalityNpcPropertyUnit);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.machine.AttackSkillMessage>(tmpTranslator.PushgameaimachineAttackSkillMessage,tmpTranslator.Get,tmpTranslator.UpdategameaimachineAttackSkillMessage);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.machine.vo.AnimVO>(tmpTranslator.PushgameaimachinevoAnimVO,tmpTranslator.Get,tmpTranslator.UpdategameaimachinevoAnimVO);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.machine.vo.ComboVO>(tmpTranslator.PushgameaimachinevoComboVO,tmpTranslator.Get,tmpTranslator.UpdategameaimachinevoComboVO);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.machine.vo.FightResult>(tmpTranslator.PushgameaimachinevoFightResult,tmpTranslator.Get,tmpTranslator.UpdategameaimachinevoFightResult);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.machine.vo.FxBuffVO>(tmpTranslator.PushgameaimachinevoFxBuffVO,tmpTranslator.Get,tmpTranslator.UpdategameaimachinevoFxBuffVO);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.machine.vo.SkillCeoffModifier>(tmpTranslator.PushgameaimachinevoSkillCeoffModifier,tmpTranslator.Get,tmpTranslator.UpdategameaimachinevoSkillCeoffModifier);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.machine.vo.SkillRetrieverInfo>(tmpTranslator.PushgameaimachinevoSkillRetrieverInfo,tmpTranslator.Get,tmpTranslator.UpdategameaimachinevoSkillRetrieverInfo);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.entity.OperationCode>(tmpTranslator.PushgameaientityOperationCode,tmpTranslator.Get,tmpTranslator.UpdategameaientityOperationCode);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.entity.OperationSource>(tmpTranslator.PushgameaientityOperationSource,tmpTranslator.Get,tmpTranslator.UpdategameaientityOperationSource);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.entity.OperationVO>(tmpTranslator.PushgameaientityOperationVO,tmpTranslator.Get,tmpTranslator.UpdategameaientityOperationVO);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.entity.RenderSlot>(tmpTranslator.PushgameaientityRenderSlot,tmpTranslator.Get,tmpTranslator.UpdategameaientityRenderSlot);
                // Twenty-three client Action types are registered in one run. Adding another needs
                // matching Push and Update members on WrapPusher as well as a line here, because
                // all three names must exist for the call to compile.
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_AIMode>(tmpTranslator.PushgameaiclientAction_AIMode,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_AIMode);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_Animation>(tmpTranslator.PushgameaiclientAction_Animation,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_Animation);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_AutoMode>(tmpTranslator.PushgameaiclientAction_AutoMode,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_AutoMode);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_BoneVisible>(tmpTranslator.PushgameaiclientAction_BoneVisible,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_BoneVisible);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_BuffControl>(tmpTranslator.PushgameaiclientAction_BuffControl,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_BuffControl);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_BuffShow>(tmpTranslator.PushgameaiclientAction_BuffShow,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_BuffShow);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_BulletAdd>(tmpTranslator.PushgameaiclientAction_BulletAdd,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_BulletAdd);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_BulletBind>(tmpTranslator.PushgameaiclientAction_BulletBind,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_BulletBind);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_BulletTransform>(tmpTranslator.PushgameaiclientAction_BulletTransform,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_BulletTransform);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_DeadFall>(tmpTranslator.PushgameaiclientAction_DeadFall,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_DeadFall);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_FireDone>(tmpTranslator.PushgameaiclientAction_FireDone,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_FireDone);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_HitColor>(tmpTranslator.PushgameaiclientAction_HitColor,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_HitColor);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_HitInfo>(tmpTranslator.PushgameaiclientAction_HitInfo,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_HitInfo);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_IOLock>(tmpTranslator.PushgameaiclientAction_IOLock,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_IOLock);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_PhysicMode>(tmpTranslator.PushgameaiclientAction_PhysicMode,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_PhysicMode);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_RemoveEntity>(tmpTranslator.PushgameaiclientAction_RemoveEntity,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_RemoveEntity);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_ShaderSlot>(tmpTranslator.PushgameaiclientAction_ShaderSlot,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_ShaderSlot);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_SkillLocate>(tmpTranslator.PushgameaiclientAction_SkillLocate,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_SkillLocate);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_SpeakBubble>(tmpTranslator.PushgameaiclientAction_SpeakBubble,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_SpeakBubble);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_SpeedMulti>(tmpTranslator.PushgameaiclientAction_SpeedMulti,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_SpeedMulti);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_TerrainLayer>(tmpTranslator.PushgameaiclientAction_TerrainLayer,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_TerrainLayer);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_TimeScale>(tmpTranslator.PushgameaiclientAction_TimeScale,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_TimeScale);
                tmpTranslator.RegisterPushAndGetAndUpdate<game.ai.client.Action_Transform>(tmpTranslator.PushgameaiclientAction_Transform,tmpTranslator.Get,tmpTranslator.UpdategameaiclientAction_Transform);
                tmpTranslator.RegisterPushAndGetAndUpdate<pure.utils.tween.EasePathType>(tmpTranslator.PushpureutilstweenEasePathType,tmpTranslator.Get,tmpTranslator.UpdatepureutilstweenEasePathType);
                tmpTranslator.RegisterPushAndGetAndUpdate<pure.utils.tween.TweenDirection>(tmpTranslator.PushpureutilstweenTweenDirection,tmpTranslator.Get,tmpTranslator.UpdatepureutilstweenTweenDirection);
                tmpTranslator.RegisterPushAndGetAndUpdate<pure.utils.tween.TweenTargetMode>(tmpTranslator.PushpureutilstweenTweenTargetMode,tmpTranslator.Get,tmpTranslator.UpdatepureutilstweenTweenTargetMode);
                // NumberChangeMode is reached through pure.ui.NumberField_Dll, so its Push and
                // Update names fold that enclosing name in too, giving
                // PushpureuiNumberField_DllNumberChangeMode.
                tmpTranslator.RegisterPushAndGetAndUpdate<pure.ui.NumberField_Dll.NumberChangeMode>(tmpTranslator.PushpureuiNumberField_DllNumberChangeMode,tmpTranslator.Get,tmpTranslator.UpdatepureuiNumberField_DllNumberChangeMode);
                // RegisterCaster takes only the Get method group, so this method supplies no Push
                // or Update routine for these four types. Only the get direction is set up here
                // for them, again with the overload chosen by the type argument.
                tmpTranslator.RegisterCaster<dorlabex.ai.Action_NpcTombStone>(tmpTranslator.Get);
                tmpTranslator.RegisterCaster<game.mono.range.SightData>(tmpTranslator.Get);
                tmpTranslator.RegisterCaster<game.ai.machine.vo.DamageCalc>(tmpTranslator.Get);
                tmpTranslator.RegisterCaster<game.ai.client.Action_BulletLighten>(tmpTranslator.Get);
            }
        }
    }
}
