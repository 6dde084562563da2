/*
 * Routes Lua-side reads and writes of single array elements, for a fixed list of array types, to
 * typed methods on a WrapPusher translator. __tryArrayGet passes array[index] with the Lua state L
 * to a push method written for that element type. __tryArraySet converts the Lua value at stack
 * position obj_idx through the Get overload for the element type and stores it into
 * array[array_idx]. Both answer false when the translator is not a WrapPusher or no branch matches
 * the type, and true once a branch has run. The two type lists are separate: the write list holds
 * every read type plus fifteen more.
 */
using System;
    using UnityEngine;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;


namespace XLua
{
    /// <summary>
    /// Holds no fields, so every call depends only on its arguments; whatever state the conversions
    /// need lives in the translator and the Lua state passed in on each call. Its members are
    /// internal, so they are reached only from code in the same assembly.
    /// </summary>
    public static class StaticLuaCallbacksWrap
    {
        /// <summary>
        /// Answers true after handing one element of a recognised array to the pusher, and false
        /// when nothing was pushed. Matching uses exact Type equality against one-dimensional array
        /// types, so a derived element type, a multidimensional array or an object[] holding these
        /// values takes no branch. The checks run top to bottom and stop at the first match. Since
        /// every tested type is distinct, the order only decides how many comparisons run: up to 49
        /// for a type that matches nothing.
        /// </summary>
        internal static bool __tryArrayGet(Type type, IntPtr L, ObjectTranslator translator, object obj, int index)
        {
            // The `as` cast yields null instead of throwing when the translator is some other
            // ObjectTranslator, and the next check turns that into a plain false.
            var weakPusher = translator as WrapPusher;
            // Returning false here looks to the caller exactly like an unlisted array type. A
            // translator that is not a WrapPusher therefore never reaches any of the typed push
            // methods below.
            if (weakPusher == null)
            {
                return false;
            }
            
                // Each branch takes the same three steps: confirm the exact array type, view obj
                // as that array, and pass the element at index to the push method for its element
                // type. Example: type is typeof(dorlabex.ai.Action_DisplayPrefab[]) and obj holds
                // three elements. Index 2 pushes the last element and returns true. Index 3 throws
                // IndexOutOfRangeException before anything is pushed, because no bounds check is
                // made here.
                if (type == typeof(dorlabex.ai.Action_DisplayPrefab[]))
                {
                    // The branch relies on type describing obj. If obj is really some other array,
                    // `as` gives null, and the indexing on the next line throws
                    // NullReferenceException instead of returning false.
                    dorlabex.ai.Action_DisplayPrefab[] array = obj as dorlabex.ai.Action_DisplayPrefab[];
                    // The element value is fetched with an ordinary C# indexer and handed to the
                    // push method together with L. What reaches the Lua stack is decided by that
                    // method, not here.
                    weakPusher.PushdlaiAction_DisplayPrefab(L, array[index]);
                    // true is returned right after the push call, so success means exactly one
                    // typed push method has been called for this element.
                    return true;
                }
            
                // Because comparisons are exact, a new array type needs its own branch and a
                // matching push method on WrapPusher. No existing branch falls through to cover
                // it.
                if (type == typeof(dorlabex.ai.Action_SkillName[]))
                {
                    dorlabex.ai.Action_SkillName[] array = obj as dorlabex.ai.Action_SkillName[];
                    weakPusher.PushdlaiAction_SkillName(L, array[index]);
                    return true;
                }
            
                // This tween type and the three after it are read through their own push methods.
                // The other tween types (EasePathType, TweenDirection, TweenTargetMode) come after
                // the client actions, so they cost more comparisons to reach.
                if (type == typeof(pure.utils.tween.EaseType[]))
                {
                    pure.utils.tween.EaseType[] array = obj as pure.utils.tween.EaseType[];
                    weakPusher.PushpureutilstweenEaseType(L, array[index]);
                    return true;
                }
            
                if (type == typeof(pure.utils.tween.TweenGroupMode[]))
                {
                    pure.utils.tween.TweenGroupMode[] array = obj as pure.utils.tween.TweenGroupMode[];
                    weakPusher.PushpureutilstweenTweenGroupMode(L, array[index]);
                    return true;
                }
            
                if (type == typeof(pure.utils.tween.TweenParamater[]))
                {
                    pure.utils.tween.TweenParamater[] array = obj as pure.utils.tween.TweenParamater[];
                    weakPusher.PushpureutilstweenTweenParamater(L, array[index]);
                    return true;
                }
            
                if (type == typeof(pure.utils.tween.TweenState[]))
                {
                    pure.utils.tween.TweenState[] array = obj as pure.utils.tween.TweenState[];
                    weakPusher.PushpureutilstweenTweenState(L, array[index]);
                    return true;
                }
            
                // Only the single element at index crosses to Lua on each call, never the whole
                // array. This method itself writes nothing back into the array.
                if (type == typeof(pure.utils.mathTools.HashCode[]))
                {
                    pure.utils.mathTools.HashCode[] array = obj as pure.utils.mathTools.HashCode[];
                    weakPusher.PushpureutilsmathToolsHashCode(L, array[index]);
                    return true;
                }
            
                if (type == typeof(pure.utils.input.ButtonStatus[]))
                {
                    pure.utils.input.ButtonStatus[] array = obj as pure.utils.input.ButtonStatus[];
                    weakPusher.PushpureutilsinputButtonStatus(L, array[index]);
                    return true;
                }
            
                // MovieEvent and NumberChangeMode are the only pure.ui types with a read branch.
                // UITweenParameter and the PRepeatImage_Dll direction type appear only in
                // __tryArraySet, so reading them ends at the final false.
                if (type == typeof(pure.ui.MovieEvent[]))
                {
                    pure.ui.MovieEvent[] array = obj as pure.ui.MovieEvent[];
                    weakPusher.PushpureuiMovieEvent(L, array[index]);
                    return true;
                }
            
                // The game.* types begin here. Their order matches the write chain in
                // __tryArraySet, which lists the same game types in the same sequence plus
                // ScrollVO, SightData, DamageCalc and Action_BulletLighten.
                if (type == typeof(game.scene.SceneSpecialMode[]))
                {
                    game.scene.SceneSpecialMode[] array = obj as game.scene.SceneSpecialMode[];
                    weakPusher.PushgamesceneSceneSpecialMode(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.personality.NpcPropertyUnit[]))
                {
                    game.ai.personality.NpcPropertyUnit[] array = obj as game.ai.personality.NpcPropertyUnit[];
                    weakPusher.PushgameaipersonalityNpcPropertyUnit(L, array[index]);
                    return true;
                }
            
                // AttackSkillMessage is the twelfth type tested. Its position matters only for
                // lookup cost, since no two branches can match the same Type.
                if (type == typeof(game.ai.machine.AttackSkillMessage[]))
                {
                    game.ai.machine.AttackSkillMessage[] array = obj as game.ai.machine.AttackSkillMessage[];
                    weakPusher.PushgameaimachineAttackSkillMessage(L, array[index]);
                    return true;
                }
            
                // The machine.vo block runs through six element types in a row, and each still
                // needs its own comparison. An AnimVO array is matched only after twelve failed
                // checks.
                if (type == typeof(game.ai.machine.vo.AnimVO[]))
                {
                    game.ai.machine.vo.AnimVO[] array = obj as game.ai.machine.vo.AnimVO[];
                    weakPusher.PushgameaimachinevoAnimVO(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.machine.vo.ComboVO[]))
                {
                    game.ai.machine.vo.ComboVO[] array = obj as game.ai.machine.vo.ComboVO[];
                    weakPusher.PushgameaimachinevoComboVO(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.machine.vo.FightResult[]))
                {
                    game.ai.machine.vo.FightResult[] array = obj as game.ai.machine.vo.FightResult[];
                    weakPusher.PushgameaimachinevoFightResult(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.machine.vo.FxBuffVO[]))
                {
                    game.ai.machine.vo.FxBuffVO[] array = obj as game.ai.machine.vo.FxBuffVO[];
                    weakPusher.PushgameaimachinevoFxBuffVO(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.machine.vo.SkillCeoffModifier[]))
                {
                    game.ai.machine.vo.SkillCeoffModifier[] array = obj as game.ai.machine.vo.SkillCeoffModifier[];
                    weakPusher.PushgameaimachinevoSkillCeoffModifier(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.machine.vo.SkillRetrieverInfo[]))
                {
                    game.ai.machine.vo.SkillRetrieverInfo[] array = obj as game.ai.machine.vo.SkillRetrieverInfo[];
                    weakPusher.PushgameaimachinevoSkillRetrieverInfo(L, array[index]);
                    return true;
                }
            
                // No null check is made on the element. If the element type allows null, a null
                // element is passed on to the push method unchanged.
                if (type == typeof(game.ai.entity.OperationCode[]))
                {
                    game.ai.entity.OperationCode[] array = obj as game.ai.entity.OperationCode[];
                    weakPusher.PushgameaientityOperationCode(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.entity.OperationSource[]))
                {
                    game.ai.entity.OperationSource[] array = obj as game.ai.entity.OperationSource[];
                    weakPusher.PushgameaientityOperationSource(L, array[index]);
                    return true;
                }
            
                // Reading n elements of an array takes n calls here, and each call repeats the
                // comparison chain up to its branch.
                if (type == typeof(game.ai.entity.OperationVO[]))
                {
                    game.ai.entity.OperationVO[] array = obj as game.ai.entity.OperationVO[];
                    weakPusher.PushgameaientityOperationVO(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.entity.RenderSlot[]))
                {
                    game.ai.entity.RenderSlot[] array = obj as game.ai.entity.RenderSlot[];
                    weakPusher.PushgameaientityRenderSlot(L, array[index]);
                    return true;
                }
            
                // The client action block is the longest run of branches. Action_Transform at its
                // end is the 45th type tested, and a type that matches nothing costs 49
                // comparisons.
                if (type == typeof(game.ai.client.Action_AIMode[]))
                {
                    game.ai.client.Action_AIMode[] array = obj as game.ai.client.Action_AIMode[];
                    weakPusher.PushgameaiclientAction_AIMode(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_Animation[]))
                {
                    game.ai.client.Action_Animation[] array = obj as game.ai.client.Action_Animation[];
                    weakPusher.PushgameaiclientAction_Animation(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_AutoMode[]))
                {
                    game.ai.client.Action_AutoMode[] array = obj as game.ai.client.Action_AutoMode[];
                    weakPusher.PushgameaiclientAction_AutoMode(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_BoneVisible[]))
                {
                    game.ai.client.Action_BoneVisible[] array = obj as game.ai.client.Action_BoneVisible[];
                    weakPusher.PushgameaiclientAction_BoneVisible(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_BuffControl[]))
                {
                    game.ai.client.Action_BuffControl[] array = obj as game.ai.client.Action_BuffControl[];
                    weakPusher.PushgameaiclientAction_BuffControl(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_BuffShow[]))
                {
                    game.ai.client.Action_BuffShow[] array = obj as game.ai.client.Action_BuffShow[];
                    weakPusher.PushgameaiclientAction_BuffShow(L, array[index]);
                    return true;
                }
            
                // Of the bullet actions, only BulletAdd, BulletBind and BulletTransform have read
                // branches. Action_BulletLighten is handled only by __tryArraySet, so reading its
                // arrays ends with false.
                if (type == typeof(game.ai.client.Action_BulletAdd[]))
                {
                    game.ai.client.Action_BulletAdd[] array = obj as game.ai.client.Action_BulletAdd[];
                    weakPusher.PushgameaiclientAction_BulletAdd(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_BulletBind[]))
                {
                    game.ai.client.Action_BulletBind[] array = obj as game.ai.client.Action_BulletBind[];
                    weakPusher.PushgameaiclientAction_BulletBind(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_BulletTransform[]))
                {
                    game.ai.client.Action_BulletTransform[] array = obj as game.ai.client.Action_BulletTransform[];
                    weakPusher.PushgameaiclientAction_BulletTransform(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_DeadFall[]))
                {
                    game.ai.client.Action_DeadFall[] array = obj as game.ai.client.Action_DeadFall[];
                    weakPusher.PushgameaiclientAction_DeadFall(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_FireDone[]))
                {
                    game.ai.client.Action_FireDone[] array = obj as game.ai.client.Action_FireDone[];
                    weakPusher.PushgameaiclientAction_FireDone(L, array[index]);
                    return true;
                }
            
                // HitColor and HitInfo are separate element types with separate push methods. An
                // array of one cannot be read through the other's branch, because the typeof
                // comparison is exact.
                if (type == typeof(game.ai.client.Action_HitColor[]))
                {
                    game.ai.client.Action_HitColor[] array = obj as game.ai.client.Action_HitColor[];
                    weakPusher.PushgameaiclientAction_HitColor(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_HitInfo[]))
                {
                    game.ai.client.Action_HitInfo[] array = obj as game.ai.client.Action_HitInfo[];
                    weakPusher.PushgameaiclientAction_HitInfo(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_IOLock[]))
                {
                    game.ai.client.Action_IOLock[] array = obj as game.ai.client.Action_IOLock[];
                    weakPusher.PushgameaiclientAction_IOLock(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_PhysicMode[]))
                {
                    game.ai.client.Action_PhysicMode[] array = obj as game.ai.client.Action_PhysicMode[];
                    weakPusher.PushgameaiclientAction_PhysicMode(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_RemoveEntity[]))
                {
                    game.ai.client.Action_RemoveEntity[] array = obj as game.ai.client.Action_RemoveEntity[];
                    weakPusher.PushgameaiclientAction_RemoveEntity(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_ShaderSlot[]))
                {
                    game.ai.client.Action_ShaderSlot[] array = obj as game.ai.client.Action_ShaderSlot[];
                    weakPusher.PushgameaiclientAction_ShaderSlot(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_SkillLocate[]))
                {
                    game.ai.client.Action_SkillLocate[] array = obj as game.ai.client.Action_SkillLocate[];
                    weakPusher.PushgameaiclientAction_SkillLocate(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_SpeakBubble[]))
                {
                    game.ai.client.Action_SpeakBubble[] array = obj as game.ai.client.Action_SpeakBubble[];
                    weakPusher.PushgameaiclientAction_SpeakBubble(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_SpeedMulti[]))
                {
                    game.ai.client.Action_SpeedMulti[] array = obj as game.ai.client.Action_SpeedMulti[];
                    weakPusher.PushgameaiclientAction_SpeedMulti(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_TerrainLayer[]))
                {
                    game.ai.client.Action_TerrainLayer[] array = obj as game.ai.client.Action_TerrainLayer[];
                    weakPusher.PushgameaiclientAction_TerrainLayer(L, array[index]);
                    return true;
                }
            
                // TimeScale is the 44th type checked; Action_Transform right after it closes the
                // client block.
                if (type == typeof(game.ai.client.Action_TimeScale[]))
                {
                    game.ai.client.Action_TimeScale[] array = obj as game.ai.client.Action_TimeScale[];
                    weakPusher.PushgameaiclientAction_TimeScale(L, array[index]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_Transform[]))
                {
                    game.ai.client.Action_Transform[] array = obj as game.ai.client.Action_Transform[];
                    weakPusher.PushgameaiclientAction_Transform(L, array[index]);
                    return true;
                }
            
                // These three tween types sit after the client actions. Moving them would not
                // change any result, only how many comparisons precede them.
                if (type == typeof(pure.utils.tween.EasePathType[]))
                {
                    pure.utils.tween.EasePathType[] array = obj as pure.utils.tween.EasePathType[];
                    weakPusher.PushpureutilstweenEasePathType(L, array[index]);
                    return true;
                }
            
                if (type == typeof(pure.utils.tween.TweenDirection[]))
                {
                    pure.utils.tween.TweenDirection[] array = obj as pure.utils.tween.TweenDirection[];
                    weakPusher.PushpureutilstweenTweenDirection(L, array[index]);
                    return true;
                }
            
                if (type == typeof(pure.utils.tween.TweenTargetMode[]))
                {
                    pure.utils.tween.TweenTargetMode[] array = obj as pure.utils.tween.TweenTargetMode[];
                    weakPusher.PushpureutilstweenTweenTargetMode(L, array[index]);
                    return true;
                }
            
                // NumberChangeMode is nested inside NumberField_Dll, and the typeof check names it
                // through that outer type. It is the last read branch, reached only after 48
                // failed comparisons.
                if (type == typeof(pure.ui.NumberField_Dll.NumberChangeMode[]))
                {
                    pure.ui.NumberField_Dll.NumberChangeMode[] array = obj as pure.ui.NumberField_Dll.NumberChangeMode[];
                    weakPusher.PushpureuiNumberField_DllNumberChangeMode(L, array[index]);
                    return true;
                }
            
            // Reached when type matches no branch, including non-array types and arrays of
            // unlisted element types such as int[]. Nothing has been pushed when false is
            // returned. Example: typeof(UnityEngine.Vector3[]) lands here even though
            // __tryArraySet accepts it.
            return false;
        }

        
        /// <summary>
        /// Writes one element: the Lua value at stack position obj_idx is converted by the Get
        /// overload for the element type and stored into array[array_idx]. Returns true once the
        /// store has happened. Returns false when the translator is not a WrapPusher or the type
        /// matches none of the 64 branches. Like the read path, it matches by exact Type equality
        /// and stops at the first hit.
        /// </summary>
        internal static bool __tryArraySet(Type type, IntPtr L, ObjectTranslator translator, object obj, int array_idx, int obj_idx)
        {
            // This is the same gate as the read path. Without a WrapPusher none of the typed Get
            // overloads is available, so the method answers false at once.
            var weakPusher = translator as WrapPusher;
            if (weakPusher == null)
            {
                return false;
            }
            
                // Every branch stores through `out array[array_idx]`, so the converted value lands
                // directly in the array slot without a temporary. The Get overload is chosen at
                // compile time from the element type of the out argument. Example: obj_idx -1
                // reads the value on top of the Lua stack, as negative Lua indices count from the
                // top, and array_idx 0 replaces the first element.
                if (type == typeof(dorlabex.ai.Action_DisplayPrefab[]))
                {
                    // If type does not describe obj, this yields null, and the store on the next
                    // line throws NullReferenceException. Callers must therefore pass obj's own
                    // runtime type.
                    dorlabex.ai.Action_DisplayPrefab[] array = obj as dorlabex.ai.Action_DisplayPrefab[];
                    // The slot reference is formed before Get runs. An array_idx outside 0 to
                    // Length-1 therefore throws IndexOutOfRangeException without Get being called,
                    // and the exception leaves this method instead of becoming false.
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                // The following branches repeat the same call. Only the element type differs, and
                // that is what steers overload resolution to a different Get.
                if (type == typeof(dorlabex.ai.Action_SkillName[]))
                {
                    dorlabex.ai.Action_SkillName[] array = obj as dorlabex.ai.Action_SkillName[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(pure.utils.tween.EaseType[]))
                {
                    pure.utils.tween.EaseType[] array = obj as pure.utils.tween.EaseType[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(pure.utils.tween.TweenGroupMode[]))
                {
                    pure.utils.tween.TweenGroupMode[] array = obj as pure.utils.tween.TweenGroupMode[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(pure.utils.tween.TweenParamater[]))
                {
                    pure.utils.tween.TweenParamater[] array = obj as pure.utils.tween.TweenParamater[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(pure.utils.tween.TweenState[]))
                {
                    pure.utils.tween.TweenState[] array = obj as pure.utils.tween.TweenState[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(pure.utils.mathTools.HashCode[]))
                {
                    pure.utils.mathTools.HashCode[] array = obj as pure.utils.mathTools.HashCode[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(pure.utils.input.ButtonStatus[]))
                {
                    pure.utils.input.ButtonStatus[] array = obj as pure.utils.input.ButtonStatus[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(pure.ui.MovieEvent[]))
                {
                    pure.ui.MovieEvent[] array = obj as pure.ui.MovieEvent[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                // UITweenParameter and the PRepeatImage_Dll direction type below have branches
                // only in this method. Lua can store into such arrays through here, while
                // __tryArrayGet returns false for them.
                if (type == typeof(pure.ui.UITweenParameter[]))
                {
                    pure.ui.UITweenParameter[] array = obj as pure.ui.UITweenParameter[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(pure.ui.PRepeatImage_Dll.Direction[]))
                {
                    pure.ui.PRepeatImage_Dll.Direction[] array = obj as pure.ui.PRepeatImage_Dll.Direction[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                // The Unity arrays from Vector2 through Ray2D are handled only on the write path.
                // Each needs a Get overload on WrapPusher for its exact element type, or the out
                // argument could not bind.
                if (type == typeof(UnityEngine.Vector2[]))
                {
                    UnityEngine.Vector2[] array = obj as UnityEngine.Vector2[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                // Vector3 is matched only as a plain one-dimensional array. A Vector3[,] or a List
                // of vectors is not a listed type and falls to the final false.
                if (type == typeof(UnityEngine.Vector3[]))
                {
                    UnityEngine.Vector3[] array = obj as UnityEngine.Vector3[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(UnityEngine.Vector4[]))
                {
                    UnityEngine.Vector4[] array = obj as UnityEngine.Vector4[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(UnityEngine.Color[]))
                {
                    UnityEngine.Color[] array = obj as UnityEngine.Color[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                // Quaternion elements are stored whole, like every other case: the Get result
                // overwrites the slot and is not merged with the previous value.
                if (type == typeof(UnityEngine.Quaternion[]))
                {
                    UnityEngine.Quaternion[] array = obj as UnityEngine.Quaternion[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(UnityEngine.Ray[]))
                {
                    UnityEngine.Ray[] array = obj as UnityEngine.Ray[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                // The converted value comes only from the Lua stack slot at obj_idx. array_idx
                // only says where in the array it is written.
                if (type == typeof(UnityEngine.Bounds[]))
                {
                    UnityEngine.Bounds[] array = obj as UnityEngine.Bounds[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(UnityEngine.Ray2D[]))
                {
                    UnityEngine.Ray2D[] array = obj as UnityEngine.Ray2D[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                // ScrollVO is a game.ui type present only in this method. From the next branch on,
                // the game types run in the same order as in __tryArrayGet.
                if (type == typeof(game.ui.ScrollVO[]))
                {
                    game.ui.ScrollVO[] array = obj as game.ui.ScrollVO[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.scene.SceneSpecialMode[]))
                {
                    game.scene.SceneSpecialMode[] array = obj as game.scene.SceneSpecialMode[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.personality.NpcPropertyUnit[]))
                {
                    game.ai.personality.NpcPropertyUnit[] array = obj as game.ai.personality.NpcPropertyUnit[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                // The write goes straight into the array object passed as obj. Any C# code holding
                // a reference to that same array sees the new element as soon as this call
                // returns.
                if (type == typeof(game.ai.machine.AttackSkillMessage[]))
                {
                    game.ai.machine.AttackSkillMessage[] array = obj as game.ai.machine.AttackSkillMessage[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.machine.vo.AnimVO[]))
                {
                    game.ai.machine.vo.AnimVO[] array = obj as game.ai.machine.vo.AnimVO[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                // ComboVO and the other machine.vo types before DamageCalc accept both writes and
                // reads. DamageCalc, from the same namespace, is the one vo type that appears only
                // in this method, near its end.
                if (type == typeof(game.ai.machine.vo.ComboVO[]))
                {
                    game.ai.machine.vo.ComboVO[] array = obj as game.ai.machine.vo.ComboVO[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.machine.vo.FightResult[]))
                {
                    game.ai.machine.vo.FightResult[] array = obj as game.ai.machine.vo.FightResult[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.machine.vo.FxBuffVO[]))
                {
                    game.ai.machine.vo.FxBuffVO[] array = obj as game.ai.machine.vo.FxBuffVO[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.machine.vo.SkillCeoffModifier[]))
                {
                    game.ai.machine.vo.SkillCeoffModifier[] array = obj as game.ai.machine.vo.SkillCeoffModifier[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.machine.vo.SkillRetrieverInfo[]))
                {
                    game.ai.machine.vo.SkillRetrieverInfo[] array = obj as game.ai.machine.vo.SkillRetrieverInfo[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.entity.OperationCode[]))
                {
                    game.ai.entity.OperationCode[] array = obj as game.ai.entity.OperationCode[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.entity.OperationSource[]))
                {
                    game.ai.entity.OperationSource[] array = obj as game.ai.entity.OperationSource[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.entity.OperationVO[]))
                {
                    game.ai.entity.OperationVO[] array = obj as game.ai.entity.OperationVO[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.entity.RenderSlot[]))
                {
                    game.ai.entity.RenderSlot[] array = obj as game.ai.entity.RenderSlot[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                // The 23 client action types follow, each with its own exact comparison.
                // Action_BulletLighten, from the same namespace, is checked only at the very end
                // of the method.
                if (type == typeof(game.ai.client.Action_AIMode[]))
                {
                    game.ai.client.Action_AIMode[] array = obj as game.ai.client.Action_AIMode[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_Animation[]))
                {
                    game.ai.client.Action_Animation[] array = obj as game.ai.client.Action_Animation[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_AutoMode[]))
                {
                    game.ai.client.Action_AutoMode[] array = obj as game.ai.client.Action_AutoMode[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_BoneVisible[]))
                {
                    game.ai.client.Action_BoneVisible[] array = obj as game.ai.client.Action_BoneVisible[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_BuffControl[]))
                {
                    game.ai.client.Action_BuffControl[] array = obj as game.ai.client.Action_BuffControl[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_BuffShow[]))
                {
                    game.ai.client.Action_BuffShow[] array = obj as game.ai.client.Action_BuffShow[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_BulletAdd[]))
                {
                    game.ai.client.Action_BulletAdd[] array = obj as game.ai.client.Action_BulletAdd[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_BulletBind[]))
                {
                    game.ai.client.Action_BulletBind[] array = obj as game.ai.client.Action_BulletBind[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_BulletTransform[]))
                {
                    game.ai.client.Action_BulletTransform[] array = obj as game.ai.client.Action_BulletTransform[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_DeadFall[]))
                {
                    game.ai.client.Action_DeadFall[] array = obj as game.ai.client.Action_DeadFall[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_FireDone[]))
                {
                    game.ai.client.Action_FireDone[] array = obj as game.ai.client.Action_FireDone[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_HitColor[]))
                {
                    game.ai.client.Action_HitColor[] array = obj as game.ai.client.Action_HitColor[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_HitInfo[]))
                {
                    game.ai.client.Action_HitInfo[] array = obj as game.ai.client.Action_HitInfo[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_IOLock[]))
                {
                    game.ai.client.Action_IOLock[] array = obj as game.ai.client.Action_IOLock[];
                    // array_idx picks the slot and obj_idx picks the Lua value, and the two
                    // indices are independent of each other. Storing the same Lua value into
                    // several slots takes one call per slot.
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_PhysicMode[]))
                {
                    game.ai.client.Action_PhysicMode[] array = obj as game.ai.client.Action_PhysicMode[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_RemoveEntity[]))
                {
                    game.ai.client.Action_RemoveEntity[] array = obj as game.ai.client.Action_RemoveEntity[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_ShaderSlot[]))
                {
                    game.ai.client.Action_ShaderSlot[] array = obj as game.ai.client.Action_ShaderSlot[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_SkillLocate[]))
                {
                    game.ai.client.Action_SkillLocate[] array = obj as game.ai.client.Action_SkillLocate[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_SpeakBubble[]))
                {
                    game.ai.client.Action_SpeakBubble[] array = obj as game.ai.client.Action_SpeakBubble[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_SpeedMulti[]))
                {
                    game.ai.client.Action_SpeedMulti[] array = obj as game.ai.client.Action_SpeedMulti[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_TerrainLayer[]))
                {
                    game.ai.client.Action_TerrainLayer[] array = obj as game.ai.client.Action_TerrainLayer[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_TimeScale[]))
                {
                    game.ai.client.Action_TimeScale[] array = obj as game.ai.client.Action_TimeScale[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.client.Action_Transform[]))
                {
                    game.ai.client.Action_Transform[] array = obj as game.ai.client.Action_Transform[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                // These tween types come after the client actions, matching their position in the
                // read chain.
                if (type == typeof(pure.utils.tween.EasePathType[]))
                {
                    pure.utils.tween.EasePathType[] array = obj as pure.utils.tween.EasePathType[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(pure.utils.tween.TweenDirection[]))
                {
                    pure.utils.tween.TweenDirection[] array = obj as pure.utils.tween.TweenDirection[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(pure.utils.tween.TweenTargetMode[]))
                {
                    pure.utils.tween.TweenTargetMode[] array = obj as pure.utils.tween.TweenTargetMode[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(pure.ui.NumberField_Dll.NumberChangeMode[]))
                {
                    pure.ui.NumberField_Dll.NumberChangeMode[] array = obj as pure.ui.NumberField_Dll.NumberChangeMode[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                // This branch and the three after it, for SightData, DamageCalc and
                // Action_BulletLighten, exist only on the write path. Elements of these arrays can
                // be set from Lua through this method but not read through __tryArrayGet.
                if (type == typeof(dorlabex.ai.Action_NpcTombStone[]))
                {
                    dorlabex.ai.Action_NpcTombStone[] array = obj as dorlabex.ai.Action_NpcTombStone[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                // SightData is the only game.mono type in either method, and it has no read
                // counterpart.
                if (type == typeof(game.mono.range.SightData[]))
                {
                    game.mono.range.SightData[] array = obj as game.mono.range.SightData[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                if (type == typeof(game.ai.machine.vo.DamageCalc[]))
                {
                    game.ai.machine.vo.DamageCalc[] array = obj as game.ai.machine.vo.DamageCalc[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
                // As the final branch, an Action_BulletLighten array is matched only after 63
                // failed comparisons.
                if (type == typeof(game.ai.client.Action_BulletLighten[]))
                {
                    game.ai.client.Action_BulletLighten[] array = obj as game.ai.client.Action_BulletLighten[];
                    weakPusher.Get(L, obj_idx, out array[array_idx]);
                    return true;
                }
            
            // Reached for any unlisted type. Nothing has been read from the Lua stack and the
            // array is left unchanged when false is returned.
            return false;
        }
    }
}
