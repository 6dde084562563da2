/*
 * Fills state-machine nodes that already exist from a byte stream. Each static reader casts the
 * given CpxCore to one concrete action, condition, state or parameter type. It then assigns that
 * type's fields in a fixed sequence: ints, longs, floats and bools come straight from the
 * IByteReader, while strings, arrays and vectors go through ByteArrayTools, with sp passed along.
 * Action readers begin with priority, condition readers with useReplace and replaceLua, and state
 * readers with stateName, isDefault, isEnter and priority. No reader checks a length, a range or
 * an enum value, so the stream must hold exactly these fields in this order.
 */
using System.Collections.Generic;

namespace registerWrap
{
    public partial class MachineWrap
    {
        /// <summary>
        /// Reads priority, paramId, targetValue and compare in that order. The cast on the first
        /// line throws InvalidCastException when cpx is some other node type, and it does so before
        /// any read, so a wrong pairing of reader and node leaves the stream position where it was.
        /// </summary>
        static void __pure_statemachine_builtin_cpxact_blockonparameter__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.builtin.CpxAct_BlockOnParameter)cpx;
            p.priority = ba.ReadInt();
            // paramId is read with ReadLong rather than ReadInt. Reading it any other way would
            // shift targetValue and compare onto the wrong bytes, and every field of the following
            // node with them.
            p.paramId = ba.ReadLong();
            p.targetValue = ba.ReadFloat();
            // A plain C# cast does not check that the int names a declared ValueCompareType
            // member, so an unknown number is stored as it is and left for the node to meet at run
            // time.
            p.compare = (pure.utils.enumeration.ValueCompareType)ba.ReadInt();
        }
        /// <summary>
        /// Only two reads: the shared priority int, then delay as a float. Nothing limits the delay
        /// to zero or above here.
        /// </summary>
        static void __pure_statemachine_builtin_cpxact_delay__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.builtin.CpxAct_Delay)cpx;
            p.priority = ba.ReadInt();
            p.delay = ba.ReadFloat();
        }
        /// <summary>
        /// Reads priority, then one string. The string can be of any length, so every later read
        /// depends on ReadString consuming exactly what was written for it.
        /// </summary>
        static void __pure_statemachine_builtin_cpxact_lua__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.builtin.CpxAct_Lua)cpx;
            p.priority = ba.ReadInt();
            // The string goes through ByteArrayTools.ReadString, which receives sp as well as the
            // reader. Whatever ReadString does with sp decides the value of lua, not this method.
            p.lua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
        }
        /// <summary>
        /// Four fields: priority, maxLoops, returnMode as a CompositionReturnMode int, and
        /// stopOnfail as a bool. CpxAct_Selector below uses the same four fields in the same order.
        /// </summary>
        static void __pure_statemachine_builtin_cpxact_parallelselector__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.builtin.CpxAct_ParallelSelector)cpx;
            p.priority = ba.ReadInt();
            p.maxLoops = ba.ReadInt();
            // returnMode is cast without a range check, like every enum field in this file.
            p.returnMode = (pure.database.tree.CompositionReturnMode)ba.ReadInt();
            p.stopOnfail = ba.ReadBool();
        }
        /// <summary>
        /// Starts like the selectors with priority, maxLoops and returnMode. It then reads min and
        /// max as two separate ints, shuffle as a bool and randomMode as a CpxRandomMode int, seven
        /// reads in all. Nothing here checks that min is no greater than max.
        /// </summary>
        static void __pure_statemachine_builtin_cpxact_randomsequence__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.builtin.CpxAct_RandomSequence)cpx;
            p.priority = ba.ReadInt();
            p.maxLoops = ba.ReadInt();
            p.returnMode = (pure.database.tree.CompositionReturnMode)ba.ReadInt();
            p.min = ba.ReadInt();
            p.max = ba.ReadInt();
            p.shuffle = ba.ReadBool();
            p.randomMode = (pure.database.tree.CpxRandomMode)ba.ReadInt();
        }
        /// <summary>
        /// Same layout as CpxAct_ParallelSelector: priority, maxLoops, returnMode, stopOnfail. A
        /// field added to one of the two is not picked up by the other.
        /// </summary>
        static void __pure_statemachine_builtin_cpxact_selector__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.builtin.CpxAct_Selector)cpx;
            p.priority = ba.ReadInt();
            p.maxLoops = ba.ReadInt();
            p.returnMode = (pure.database.tree.CompositionReturnMode)ba.ReadInt();
            p.stopOnfail = ba.ReadBool();
        }
        /// <summary>
        /// Two reads: priority, then value as a bool.
        /// </summary>
        static void __pure_statemachine_builtin_cpxact_setinited__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.builtin.CpxAct_SetInited)cpx;
            p.priority = ba.ReadInt();
            p.value = ba.ReadBool();
        }
        /// <summary>
        /// Starts exactly like CpxAct_BlockOnParameter, with priority, a long paramId and a float
        /// targetValue, but stops there with no compare field. The two readers therefore consume
        /// different amounts of the stream.
        /// </summary>
        static void __pure_statemachine_builtin_cpxact_setparameter__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.builtin.CpxAct_SetParameter)cpx;
            p.priority = ba.ReadInt();
            p.paramId = ba.ReadLong();
            p.targetValue = ba.ReadFloat();
        }
        /// <summary>
        /// Reads priority, then file as a string through ByteArrayTools.ReadString.
        /// </summary>
        static void __pure_statemachine_builtin_cpxact_subcontrol__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.builtin.CpxAct_SubControl)cpx;
            p.priority = ba.ReadInt();
            p.file = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
        }
        /// <summary>
        /// possible is a float. mode and postEnd are kept as plain ints with no enum cast, so any
        /// number read is stored unchanged.
        /// </summary>
        static void __pure_statemachine_builtin_cpxact_randomelement__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.builtin.CpxAct_RandomElement)cpx;
            p.priority = ba.ReadInt();
            p.possible = ba.ReadFloat();
            p.mode = ba.ReadInt();
            p.postEnd = ba.ReadInt();
        }
        /// <summary>
        /// Reads only priority and maxLoops, the first two fields of the composite readers above,
        /// without returnMode.
        /// </summary>
        static void __pure_statemachine_builtin_cpxact_repeat__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.builtin.CpxAct_Repeat)cpx;
            p.priority = ba.ReadInt();
            p.maxLoops = ba.ReadInt();
        }
        /// <summary>
        /// Reads priority, then wanderRadius as one float.
        /// </summary>
        static void __game_ai_machine_aiact_buffblind__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_BuffBlind)cpx;
            p.priority = ba.ReadInt();
            p.wanderRadius = ba.ReadFloat();
        }
        /// <summary>
        /// Reads priority, interval and threshold as floats, then target as a TargetType int.
        /// AIAct_FollowTarget below has the same first three fields and no target.
        /// </summary>
        static void __game_ai_machine_aiact_chase__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_Chase)cpx;
            p.priority = ba.ReadInt();
            p.interval = ba.ReadFloat();
            p.threshold = ba.ReadFloat();
            p.target = (game.ai.entity.TargetType)ba.ReadInt();
        }
        /// <summary>
        /// priority, interval and threshold: the AIAct_Chase layout without its trailing
        /// TargetType.
        /// </summary>
        static void __game_ai_machine_aiact_followtarget__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_FollowTarget)cpx;
            p.priority = ba.ReadInt();
            p.interval = ba.ReadFloat();
            p.threshold = ba.ReadFloat();
        }
        /// <summary>
        /// Two enum fields read back to back, AILeading first and SceneIOType second. Swapping them
        /// in the stream would still cast without error and only show up as wrong behaviour.
        /// </summary>
        static void __game_ai_machine_aiact_clienthost__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_ClientHost)cpx;
            p.priority = ba.ReadInt();
            p.ai = (game.ai.client.AILeading)ba.ReadInt();
            p.ioType = (game.ai.entity.SceneIOType)ba.ReadInt();
        }
        /// <summary>
        /// Reads priority, then type as an EntityType int.
        /// </summary>
        static void __game_ai_machine_aiact_followposition__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_FollowPosition)cpx;
            p.priority = ba.ReadInt();
            p.type = (game.ai.entity.EntityType)ba.ReadInt();
        }
        /// <summary>
        /// mode, an IOAttackMode int, comes before interval, a float. HostAct_IOAttack further down
        /// reads the identical layout.
        /// </summary>
        static void __game_ai_machine_clientact_ioattack__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.ClientAct_IOAttack)cpx;
            p.priority = ba.ReadInt();
            p.mode = (game.ai.machine.IOAttackMode)ba.ReadInt();
            p.interval = ba.ReadFloat();
        }
        /// <summary>
        /// mode is cast to TerrainLayer and then value is read as a bool, making three reads after
        /// the cast.
        /// </summary>
        static void __game_ai_machine_clientact_terraincheck__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.ClientAct_TerrainCheck)cpx;
            p.priority = ba.ReadInt();
            p.mode = (game.ai.entity.TerrainLayer)ba.ReadInt();
            p.value = ba.ReadBool();
        }
        /// <summary>
        /// Three strings (body, bone, prefab), then a vector and a bool. Because the strings vary
        /// in length, offset starts wherever the third string ends.
        /// </summary>
        static void __game_ai_machine_aiact_addprefab__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_AddPrefab)cpx;
            p.priority = ba.ReadInt();
            p.body = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.bone = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.prefab = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            // ReadVec3 is the extension member declared in ByteArrayToolsReaders and reached
            // through ByteArrayTools. It reads three floats as x, y and z, so offset takes three
            // float reads before removeAsExit is read.
            p.offset = pure.refactor.serialize.ByteArrayTools.ReadVec3(ba);
            p.removeAsExit = ba.ReadBool();
        }
        /// <summary>
        /// The mode enum is nested in AIAct_Attack itself. Two reads in total.
        /// </summary>
        static void __game_ai_machine_aiact_attack__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_Attack)cpx;
            p.priority = ba.ReadInt();
            p.mode = (game.ai.machine.AIAct_Attack.Mode)ba.ReadInt();
        }
        /// <summary>
        /// Reads priority, then mode as a SceneSpecialMode int.
        /// </summary>
        static void __game_ai_machine_aiact_blockbyscenemode__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_BlockBySceneMode)cpx;
            p.priority = ba.ReadInt();
            p.mode = (game.scene.SceneSpecialMode)ba.ReadInt();
        }
        /// <summary>
        /// Reads priority, mode as a BuffControlMode int, then check as a bool.
        /// </summary>
        static void __game_ai_machine_aiact_blockonbuff__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_BlockOnBuff)cpx;
            p.priority = ba.ReadInt();
            p.mode = (game.mono.data.BuffControlMode)ba.ReadInt();
            p.check = ba.ReadBool();
        }
        /// <summary>
        /// Reads priority, then check as a bool, with no mode field, unlike its neighbours
        /// AIAct_BlockOnBuff and AIAct_BlockOnMode.
        /// </summary>
        static void __game_ai_machine_aiact_blockonfocemove__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_BlockOnFoceMove)cpx;
            p.priority = ba.ReadInt();
            p.check = ba.ReadBool();
        }
        /// <summary>
        /// Same three-read shape as AIAct_BlockOnBuff, with mode cast to ActionMode instead of
        /// BuffControlMode.
        /// </summary>
        static void __game_ai_machine_aiact_blockonmode__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_BlockOnMode)cpx;
            p.priority = ba.ReadInt();
            p.mode = (game.mono.data.ActionMode)ba.ReadInt();
            p.check = ba.ReadBool();
        }
        /// <summary>
        /// Reads priority, then compare as a bool. The condition of the same name further down
        /// carries its own useReplace and replaceLua prefix.
        /// </summary>
        static void __game_ai_machine_aiact_hasattackvo__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_HasAttackVO)cpx;
            p.priority = ba.ReadInt();
            p.compare = ba.ReadBool();
        }
        /// <summary>
        /// Mixes strings, one enum and two string arrays, ending with two more enums. type and
        /// setting sit after both arrays, so their position depends on how many strings each array
        /// holds.
        /// </summary>
        static void __game_ai_machine_aiact_initchildrenderer__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_InitChildRenderer)cpx;
            p.priority = ba.ReadInt();
            p.name = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.requireBone = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.boneMode = (game.ai.entity.BoneBundleMode)ba.ReadInt();
            // ReadArray reads an int count and then calls ReadString that many times. A count of 0
            // gives an empty array. A negative count makes the array creation throw
            // OverflowException, after name, requireBone and boneMode have already been assigned.
            p.support = pure.refactor.serialize.ByteArrayTools.ReadArray(ba, sp, pure.refactor.serialize.ByteArrayTools.ReadString);
            // replace starts right after support's last string. With a support count of 2, the
            // stream holds that count, two strings, and then the count for replace.
            p.replace = pure.refactor.serialize.ByteArrayTools.ReadArray(ba, sp, pure.refactor.serialize.ByteArrayTools.ReadString);
            p.type = (game.ai.entity.ChildRendererType)ba.ReadInt();
            p.setting = (game.ai.entity.ChildRendererSetting)ba.ReadInt();
        }
        /// <summary>
        /// Reads priority, then radius as one float.
        /// </summary>
        static void __game_ai_machine_aiact_initfogexplorer__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_InitFogExplorer)cpx;
            p.priority = ba.ReadInt();
            p.radius = ba.ReadFloat();
        }
        /// <summary>
        /// Two strings in order, prefab then lua, after priority.
        /// </summary>
        static void __game_ai_machine_aiact_initlabel__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_InitLabel)cpx;
            p.priority = ba.ReadInt();
            p.prefab = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.lua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
        }
        /// <summary>
        /// Two strings, then five floats in fixed order: distance, retryInterval, retryThreshold,
        /// retryAnge, arriveDistance. Because they are all floats, a shifted order would not fail;
        /// the values would just land in the wrong fields.
        /// </summary>
        static void __game_ai_machine_aiact_initpathdash__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_InitPathDash)cpx;
            p.priority = ba.ReadInt();
            p.midePrefab = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.endPrefab = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.distance = ba.ReadFloat();
            p.retryInterval = ba.ReadFloat();
            p.retryThreshold = ba.ReadFloat();
            p.retryAnge = ba.ReadFloat();
            p.arriveDistance = ba.ReadFloat();
        }
        /// <summary>
        /// Reads priority, one prefab string, then three floats: interval, threshold, angel.
        /// </summary>
        static void __game_ai_machine_aiact_initpathguide__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_InitPathGuide)cpx;
            p.priority = ba.ReadInt();
            p.prefab = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.interval = ba.ReadFloat();
            p.threshold = ba.ReadFloat();
            p.angel = ba.ReadFloat();
        }
        /// <summary>
        /// Nine reads: priority, property string, supportAngle and angleOffset as ints, mirror as a
        /// bool with mirrorSector as a float, faceCamera as a bool with faceCameraOffsetY as a
        /// float, then type as a RendererType int.
        /// </summary>
        static void __game_ai_machine_aiact_initrenderer__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_InitRenderer)cpx;
            p.priority = ba.ReadInt();
            p.property = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.supportAngle = ba.ReadInt();
            p.angleOffset = ba.ReadInt();
            p.mirror = ba.ReadBool();
            p.mirrorSector = ba.ReadFloat();
            p.faceCamera = ba.ReadBool();
            p.faceCameraOffsetY = ba.ReadFloat();
            p.type = (game.ai.entity.RendererType)ba.ReadInt();
        }
        /// <summary>
        /// Two durations as floats, then maxAngles as an int and easeType as an EaseType int. After
        /// those come two more floats, awayFlyDuration and duration.
        /// </summary>
        static void __game_ai_machine_aiact_onhit__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_OnHit)cpx;
            p.priority = ba.ReadInt();
            p.animDuration = ba.ReadFloat();
            p.awayAnimDuration = ba.ReadFloat();
            p.maxAngles = ba.ReadInt();
            p.easeType = (pure.utils.tween.EaseType)ba.ReadInt();
            p.awayFlyDuration = ba.ReadFloat();
            p.duration = ba.ReadFloat();
        }
        /// <summary>
        /// Opens with playAnim as a bool, then a single duration before maxAngles and easeType, and
        /// ends with awayDuration. This differs from AIAct_OnHit's order even though the field
        /// names overlap.
        /// </summary>
        static void __game_ai_machine_aiact_onkill__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_OnKill)cpx;
            p.priority = ba.ReadInt();
            p.playAnim = ba.ReadBool();
            p.duration = ba.ReadFloat();
            p.maxAngles = ba.ReadInt();
            p.easeType = (pure.utils.tween.EaseType)ba.ReadInt();
            p.awayDuration = ba.ReadFloat();
        }
        /// <summary>
        /// Reads panel as a string, show and restoreAsExit as two bools, then runMode as a RunMode
        /// int.
        /// </summary>
        static void __game_ai_machine_aiact_panel__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_Panel)cpx;
            p.priority = ba.ReadInt();
            p.panel = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.show = ba.ReadBool();
            p.restoreAsExit = ba.ReadBool();
            p.runMode = (pure.behavior.RunMode)ba.ReadInt();
        }
        /// <summary>
        /// Reads priority, then part as one string.
        /// </summary>
        static void __game_ai_machine_aiact_partoff__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_PartOff)cpx;
            p.priority = ba.ReadInt();
            p.part = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
        }
        /// <summary>
        /// Reads priority, then targetType as a TargetType int.
        /// </summary>
        static void __game_ai_machine_aiact_removetarget__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_RemoveTarget)cpx;
            p.priority = ba.ReadInt();
            p.targetType = (game.ai.entity.TargetType)ba.ReadInt();
        }
        /// <summary>
        /// type is a TargetType, and mode is the Mode enum nested in AIAct_RemoveTargetOnRelation.
        /// </summary>
        static void __game_ai_machine_aiact_removetargetonrelation__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_RemoveTargetOnRelation)cpx;
            p.priority = ba.ReadInt();
            p.type = (game.ai.entity.TargetType)ba.ReadInt();
            p.mode = (game.ai.machine.AIAct_RemoveTargetOnRelation.Mode)ba.ReadInt();
        }
        /// <summary>
        /// Four enum ints in the order targetType, type, relation, npcType, then usePlaceSetting as
        /// a bool.
        /// </summary>
        static void __game_ai_machine_aiact_searchtarget__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_SearchTarget)cpx;
            p.priority = ba.ReadInt();
            p.targetType = (game.ai.entity.TargetType)ba.ReadInt();
            p.type = (game.ai.entity.EntityType)ba.ReadInt();
            p.relation = (game.ai.entity.Relation)ba.ReadInt();
            p.npcType = (game.ai.entity.NpcType)ba.ReadInt();
            p.usePlaceSetting = ba.ReadBool();
        }
        /// <summary>
        /// value, a float, is read before type, an AnimatorControllerParameterType int. anim comes
        /// last as a plain int, without a cast.
        /// </summary>
        static void __game_ai_machine_aiact_setanimator__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_SetAnimator)cpx;
            p.priority = ba.ReadInt();
            p.value = ba.ReadFloat();
            p.type = (UnityEngine.AnimatorControllerParameterType)ba.ReadInt();
            p.anim = ba.ReadInt();
        }
        /// <summary>
        /// Reads priority, then interactive as one bool.
        /// </summary>
        static void __game_ai_machine_aiact_setinteractive__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_SetInteractive)cpx;
            p.priority = ba.ReadInt();
            p.interactive = ba.ReadBool();
        }
        /// <summary>
        /// Reads priority, then visible as one bool.
        /// </summary>
        static void __game_ai_machine_aiact_setvisible__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_SetVisible)cpx;
            p.priority = ba.ReadInt();
            p.visible = ba.ReadBool();
        }
        /// <summary>
        /// Uses the same three enum types as AIAct_SearchTarget but in the order entityType,
        /// npcType, relation, followed by once as a bool. The order of the two layouts cannot be
        /// shared.
        /// </summary>
        static void __game_ai_machine_hostact_detectfocus__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.HostAct_DetectFocus)cpx;
            p.priority = ba.ReadInt();
            p.entityType = (game.ai.entity.EntityType)ba.ReadInt();
            p.npcType = (game.ai.entity.NpcType)ba.ReadInt();
            p.relation = (game.ai.entity.Relation)ba.ReadInt();
            p.once = ba.ReadBool();
        }
        /// <summary>
        /// Reads priority, then range as one float.
        /// </summary>
        static void __game_ai_machine_hostact_detectsurround__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.HostAct_DetectSurround)cpx;
            p.priority = ba.ReadInt();
            p.range = ba.ReadFloat();
        }
        /// <summary>
        /// Reads priority, then distance as one float.
        /// </summary>
        static void __game_ai_machine_hostact_farawaytarget__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.HostAct_FarawayTarget)cpx;
            p.priority = ba.ReadInt();
            p.distance = ba.ReadFloat();
        }
        /// <summary>
        /// Reads priority, then value as one bool.
        /// </summary>
        static void __game_ai_machine_hostact_hostexecuted__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.HostAct_HostExecuted)cpx;
            p.priority = ba.ReadInt();
            p.value = ba.ReadBool();
        }
        /// <summary>
        /// Same layout as ClientAct_IOAttack: priority, an IOAttackMode int, then interval as a
        /// float.
        /// </summary>
        static void __game_ai_machine_hostact_ioattack__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.HostAct_IOAttack)cpx;
            p.priority = ba.ReadInt();
            p.mode = (game.ai.machine.IOAttackMode)ba.ReadInt();
            p.interval = ba.ReadFloat();
        }
        /// <summary>
        /// Reads priority, then clickTargetType as an EntityType int. HostAct_IOMove below reads
        /// the same two fields.
        /// </summary>
        static void __game_ai_machine_hostact_ioclickmove__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.HostAct_IOClickMove)cpx;
            p.priority = ba.ReadInt();
            p.clickTargetType = (game.ai.entity.EntityType)ba.ReadInt();
        }
        /// <summary>
        /// Identical to HostAct_IOClickMove: priority, then clickTargetType.
        /// </summary>
        static void __game_ai_machine_hostact_iomove__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.HostAct_IOMove)cpx;
            p.priority = ba.ReadInt();
            p.clickTargetType = (game.ai.entity.EntityType)ba.ReadInt();
        }
        /// <summary>
        /// notifyCommand is an int here. jumpIdleTime is a float, destinyEffect a string, and
        /// duration a float read after that string.
        /// </summary>
        static void __game_ai_machine_hostact_movepath__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.HostAct_MovePath)cpx;
            p.priority = ba.ReadInt();
            p.notifyCommand = ba.ReadInt();
            p.jumpIdleTime = ba.ReadFloat();
            p.destinyEffect = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.duration = ba.ReadFloat();
        }
        /// <summary>
        /// Reads priority, notifier as a string, then two floats: notifyInterval and forcast.
        /// </summary>
        static void __game_ai_machine_hostact_movepush__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.HostAct_MovePush)cpx;
            p.priority = ba.ReadInt();
            p.notifier = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.notifyInterval = ba.ReadFloat();
            p.forcast = ba.ReadFloat();
        }
        /// <summary>
        /// Reads priority and notifyCommand as an int only.
        /// </summary>
        static void __game_ai_machine_hostact_movepushpath__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.HostAct_MovePushPath)cpx;
            p.priority = ba.ReadInt();
            p.notifyCommand = ba.ReadInt();
        }
        /// <summary>
        /// Reads priority, notifyCommand as an int, then threshold as a float.
        /// </summary>
        static void __game_ai_machine_hostact_movetotarget__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.HostAct_MoveToTarget)cpx;
            p.priority = ba.ReadInt();
            p.notifyCommand = ba.ReadInt();
            p.threshold = ba.ReadFloat();
        }
        /// <summary>
        /// Reads priority, then value as one bool.
        /// </summary>
        static void __game_ai_machine_hostact_settargetselected__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.HostAct_SetTargetSelected)cpx;
            p.priority = ba.ReadInt();
            p.value = ba.ReadBool();
        }
        /// <summary>
        /// Here notifyCommand is read as a string, unlike the int notifyCommand of the move readers
        /// above. It is followed by updateInterval and a weights array.
        /// </summary>
        static void __game_ai_machine_hostact_stand__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.HostAct_Stand)cpx;
            p.priority = ba.ReadInt();
            p.notifyCommand = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.updateInterval = ba.ReadFloat();
            // The lambda ignores sp and reads each weight with ReadInt. With a count of 3, the
            // stream holds the count followed by three ints.
            p.weights = pure.refactor.serialize.ByteArrayTools.ReadArray(ba, sp, (b, s) => b.ReadInt());
        }
        /// <summary>
        /// usrPlaceSetting is a bool, duration a float, and compare a ValueCompareType int, all
        /// after priority.
        /// </summary>
        static void __game_ai_machine_hostact_timeoverio__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.HostAct_TimeOverIO)cpx;
            p.priority = ba.ReadInt();
            p.usrPlaceSetting = ba.ReadBool();
            p.duration = ba.ReadFloat();
            p.compare = (pure.utils.enumeration.ValueCompareType)ba.ReadInt();
        }
        /// <summary>
        /// value is cast to CompStatus, the same enum that SceneAct_FallDead sets on its context.
        /// </summary>
        static void __game_ai_machine_hostact_settaskstatus__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.HostAct_SetTaskStatus)cpx;
            p.priority = ba.ReadInt();
            p.value = (pure.database.tree.CompStatus)ba.ReadInt();
        }
        /// <summary>
        /// Reads priority, then mode as an ActionType int.
        /// </summary>
        static void __game_ai_machine_aiact_backactiontree__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_BackActionTree)cpx;
            p.priority = ba.ReadInt();
            p.mode = (game.mono.data.ActionType)ba.ReadInt();
        }
        /// <summary>
        /// Reads priority, then interval and threshold as floats, the same shape as AIAct_Help.
        /// </summary>
        static void __game_ai_machine_aiact_callpolice__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_CallPolice)cpx;
            p.priority = ba.ReadInt();
            p.interval = ba.ReadFloat();
            p.threshold = ba.ReadFloat();
        }
        /// <summary>
        /// Reads priority, then two floats: minDistance, then threshold.
        /// </summary>
        static void __game_ai_machine_aiact_flee__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_Flee)cpx;
            p.priority = ba.ReadInt();
            p.minDistance = ba.ReadFloat();
            p.threshold = ba.ReadFloat();
        }
        /// <summary>
        /// Same layout as AIAct_CallPolice: priority, interval, threshold.
        /// </summary>
        static void __game_ai_machine_aiact_help__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_Help)cpx;
            p.priority = ba.ReadInt();
            p.interval = ba.ReadFloat();
            p.threshold = ba.ReadFloat();
        }
        /// <summary>
        /// think is a ThinkPhase and action an ActionType, both read as ints in that order.
        /// </summary>
        static void __game_ai_machine_aiact_receivemessage__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_ReceiveMessage)cpx;
            p.priority = ba.ReadInt();
            p.think = (game.ai.personality.ThinkPhase)ba.ReadInt();
            p.action = (game.mono.data.ActionType)ba.ReadInt();
        }
        /// <summary>
        /// Reads mode as an ActionType, then ignore as the IgnoreMode enum nested in
        /// AIAct_RunActionTree.
        /// </summary>
        static void __game_ai_machine_aiact_runactiontree__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_RunActionTree)cpx;
            p.priority = ba.ReadInt();
            p.mode = (game.mono.data.ActionType)ba.ReadInt();
            p.ignore = (game.ai.machine.AIAct_RunActionTree.IgnoreMode)ba.ReadInt();
        }
        /// <summary>
        /// Reads priority, then target as a TargetType int.
        /// </summary>
        static void __game_ai_machine_aiact_selectskill__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_SelectSkill)cpx;
            p.priority = ba.ReadInt();
            p.target = (game.ai.entity.TargetType)ba.ReadInt();
        }
        /// <summary>
        /// Reads priority, then mode as an ActionMode int.
        /// </summary>
        static void __game_ai_machine_aiact_setmode__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_SetMode)cpx;
            p.priority = ba.ReadInt();
            p.mode = (game.mono.data.ActionMode)ba.ReadInt();
        }
        /// <summary>
        /// phase is a ThinkPhase and method a ThinkMethod, read in that order.
        /// </summary>
        static void __game_ai_machine_aiact_think__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.AIAct_Think)cpx;
            p.priority = ba.ReadInt();
            p.phase = (game.ai.personality.ThinkPhase)ba.ReadInt();
            p.method = (game.ai.personality.ThinkMethod)ba.ReadInt();
        }
        /// <summary>
        /// content is a SceneStartContent int and progressSlot a string. initPoolStep and
        /// initNpcStep follow as two plain ints, with no range check.
        /// </summary>
        static void __game_scene_sceneact_initstarter__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.scene.SceneAct_InitStarter)cpx;
            p.priority = ba.ReadInt();
            p.content = (game.mono.mono.SceneStartContent)ba.ReadInt();
            p.progressSlot = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.initPoolStep = ba.ReadInt();
            p.initNpcStep = ba.ReadInt();
        }
        /// <summary>
        /// duration is a float. asyncUploadBufferSize and asyncUploadTimeSlice are two ints, stored
        /// without any check on their values.
        /// </summary>
        static void __game_scene_sceneact_lastloadaction__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.scene.SceneAct_LastLoadAction)cpx;
            p.priority = ba.ReadInt();
            p.duration = ba.ReadFloat();
            p.asyncUploadBufferSize = ba.ReadInt();
            p.asyncUploadTimeSlice = ba.ReadInt();
        }
        /// <summary>
        /// Two strings, extraWait as a float and supportOutput as a bool, then slots as a string
        /// array read last. The node's reads end where the last slot string ends.
        /// </summary>
        static void __game_scene_sceneact_transitionshow__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.scene.SceneAct_TransitionShow)cpx;
            p.priority = ba.ReadInt();
            p.panel = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.luaFile = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.extraWait = ba.ReadFloat();
            p.supportOutput = ba.ReadBool();
            p.slots = pure.refactor.serialize.ByteArrayTools.ReadArray(ba, sp, pure.refactor.serialize.ByteArrayTools.ReadString);
        }
        /// <summary>
        /// Reads priority, then one float.
        /// </summary>
        static void __game_scene_sceneact_unloadunusedasset__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.scene.SceneAct_UnloadUnusedAsset)cpx;
            p.priority = ba.ReadInt();
            p.unloadUnsedAssetsInterval = ba.ReadFloat();
        }
        /// <summary>
        /// Reads priority, luaFile as a string, then delay as a float.
        /// </summary>
        static void __game_scene_sceneact_closepanel__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.scene.SceneAct_ClosePanel)cpx;
            p.priority = ba.ReadInt();
            p.luaFile = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.delay = ba.ReadFloat();
        }
        /// <summary>
        /// Reads priority, then luaFile as one string.
        /// </summary>
        static void __game_scene_sceneact_openpanel__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.scene.SceneAct_OpenPanel)cpx;
            p.priority = ba.ReadInt();
            p.luaFile = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
        }
        /// <summary>
        /// Condition readers have no priority. They start with useReplace and replaceLua, and
        /// replaceLua is read even when useReplace is false, so the string must always be present
        /// in the stream.
        /// </summary>
        static void __pure_statemachine_builtin_cpxcondition_and__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.builtin.CpxCondition_And)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.compare = ba.ReadBool();
        }
        /// <summary>
        /// Same three fields as CpxCondition_And: useReplace, replaceLua, compare.
        /// </summary>
        static void __pure_statemachine_builtin_cpxcondition_iscpxinited__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.builtin.CpxCondition_IsCpxInited)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.compare = ba.ReadBool();
        }
        /// <summary>
        /// Two strings in a row, replaceLua and then lua, with no compare bool after them.
        /// </summary>
        static void __pure_statemachine_builtin_cpxcondition_lua__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.builtin.CpxCondition_Lua)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.lua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
        }
        /// <summary>
        /// Same layout as CpxCondition_And and CpxCondition_IsCpxInited.
        /// </summary>
        static void __pure_statemachine_builtin_cpxcondition_or__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.builtin.CpxCondition_Or)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.compare = ba.ReadBool();
        }
        /// <summary>
        /// After the shared prefix, reads paramId as a long, threshold as a float and compare as a
        /// ValueCompareType int. Here compare is an enum, where the other conditions read it as a
        /// bool.
        /// </summary>
        static void __pure_statemachine_builtin_cpxcondition_parameter__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.builtin.CpxCondition_Parameter)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.paramId = ba.ReadLong();
            p.threshold = ba.ReadFloat();
            p.compare = (pure.utils.enumeration.ValueCompareType)ba.ReadInt();
        }
        /// <summary>
        /// mode is an AutoMode int read before the compare bool. ClientCon_IsForceMove below reads
        /// the same enum type in the same place.
        /// </summary>
        static void __game_ai_machine_clientcon_isautomode__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.ClientCon_IsAutoMode)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.mode = (game.ai.client.AutoMode)ba.ReadInt();
            p.compare = ba.ReadBool();
        }
        /// <summary>
        /// Same layout as ClientCon_IsAutoMode, including an AutoMode mode field.
        /// </summary>
        static void __game_ai_machine_clientcon_isforcemove__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.ClientCon_IsForceMove)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.mode = (game.ai.client.AutoMode)ba.ReadInt();
            p.compare = ba.ReadBool();
        }
        /// <summary>
        /// Same shape as the two readers above, but mode is cast to OperateMode.
        /// </summary>
        static void __game_ai_machine_clientcon_isoperatemode__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.ClientCon_IsOperateMode)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.mode = (game.ai.client.OperateMode)ba.ReadInt();
            p.compare = ba.ReadBool();
        }
        /// <summary>
        /// mode is an ActionType int, followed by compare.
        /// </summary>
        static void __game_ai_machine_condition_npc_aicon_hasactiontree__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.condition.npc.AICon_HasActionTree)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.mode = (game.mono.data.ActionType)ba.ReadInt();
            p.compare = ba.ReadBool();
        }
        /// <summary>
        /// Only the shared prefix and compare.
        /// </summary>
        static void __game_ai_machine_condition_npc_aicon_inchasearea__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.condition.npc.AICon_InChaseArea)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.compare = ba.ReadBool();
        }
        /// <summary>
        /// mode is an ActionMode int, followed by compare.
        /// </summary>
        static void __game_ai_machine_condition_npc_aicon_inmode__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.condition.npc.AICon_InMode)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.mode = (game.mono.data.ActionMode)ba.ReadInt();
            p.compare = ba.ReadBool();
        }
        /// <summary>
        /// type is a HostTaskType int, followed by compare.
        /// </summary>
        static void __game_ai_machine_condition_host_aicon_hastask__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.condition.host.AICon_HasTask)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.type = (game.ai.machine.HostTaskType)ba.ReadInt();
            p.compare = ba.ReadBool();
        }
        /// <summary>
        /// Only the shared prefix and compare.
        /// </summary>
        static void __game_ai_machine_condition_host_aicon_hasanytask__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.condition.host.AICon_HasAnyTask)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.compare = ba.ReadBool();
        }
        /// <summary>
        /// Only the shared prefix and compare.
        /// </summary>
        static void __game_ai_machine_condition_host_aicon_isiofire__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.condition.host.AICon_IsIOFire)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.compare = ba.ReadBool();
        }
        /// <summary>
        /// action is an IOAction int, followed by compare.
        /// </summary>
        static void __game_ai_machine_condition_host_aicon_isiomove__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.condition.host.AICon_IsIOMove)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.action = (pure.utils.input.IOAction)ba.ReadInt();
            p.compare = ba.ReadBool();
        }
        /// <summary>
        /// target is a TargetType and compare a ValueCompareType, read as ints, then distance as a
        /// float. AICon_DistanceToHost below has the same fields without target.
        /// </summary>
        static void __game_ai_machine_condition_core_aicon_distancecheck__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.condition.core.AICon_DistanceCheck)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.target = (game.ai.entity.TargetType)ba.ReadInt();
            p.compare = (pure.utils.enumeration.ValueCompareType)ba.ReadInt();
            p.distance = ba.ReadFloat();
        }
        /// <summary>
        /// compare, as a ValueCompareType, then distance: the AICon_DistanceCheck layout minus its
        /// target field.
        /// </summary>
        static void __game_ai_machine_condition_core_aicon_distancetohost__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.condition.core.AICon_DistanceToHost)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.compare = (pure.utils.enumeration.ValueCompareType)ba.ReadInt();
            p.distance = ba.ReadFloat();
        }
        /// <summary>
        /// Only the shared prefix and compare, unlike AIAct_HasAttackVO, which starts with
        /// priority.
        /// </summary>
        static void __game_ai_machine_condition_core_aicon_hasattackvo__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.condition.core.AICon_HasAttackVO)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.compare = ba.ReadBool();
        }
        /// <summary>
        /// mode is a BuffControlMode int, followed by compare.
        /// </summary>
        static void __game_ai_machine_condition_core_aicon_hasbuff__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.condition.core.AICon_HasBuff)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.mode = (game.mono.data.BuffControlMode)ba.ReadInt();
            p.compare = ba.ReadBool();
        }
        /// <summary>
        /// missionId is a plain int, then two bools in order: compare, then debug.
        /// </summary>
        static void __game_ai_machine_condition_core_aicon_hasmission__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.condition.core.AICon_HasMission)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.missionId = ba.ReadInt();
            p.compare = ba.ReadBool();
            p.debug = ba.ReadBool();
        }
        /// <summary>
        /// Here compare comes right after the prefix and before type, entityType and
        /// includeExecute. It is not at the end as in most conditions.
        /// </summary>
        static void __game_ai_machine_condition_core_aicon_hastarget__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.condition.core.AICon_HasTarget)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.compare = ba.ReadBool();
            p.type = (game.ai.entity.TargetType)ba.ReadInt();
            p.entityType = (game.ai.entity.EntityType)ba.ReadInt();
            p.includeExecute = ba.ReadBool();
        }
        /// <summary>
        /// mode is a SceneSpecialMode int, followed by compare.
        /// </summary>
        static void __game_ai_machine_condition_core_aicon_inscenespecialmode__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.condition.core.AICon_InSceneSpecialMode)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.mode = (game.scene.SceneSpecialMode)ba.ReadInt();
            p.compare = ba.ReadBool();
        }
        /// <summary>
        /// paramType and denominatorType stay plain ints. compareMode and valueType are cast to
        /// enums, and targetValue is the final float.
        /// </summary>
        static void __game_ai_machine_condition_core_aicon_runtimeparameter__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.condition.core.AICon_RuntimeParameter)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.paramType = ba.ReadInt();
            p.compareMode = (pure.utils.enumeration.ValueCompareType)ba.ReadInt();
            p.valueType = (pure.utils.enumeration.ValueMethod)ba.ReadInt();
            p.denominatorType = ba.ReadInt();
            p.targetValue = ba.ReadFloat();
        }
        /// <summary>
        /// Only the shared prefix and compare.
        /// </summary>
        static void __game_ai_machine_condition_core_aicon_selected__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.condition.core.AICon_Selected)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.compare = ba.ReadBool();
        }
        /// <summary>
        /// compare comes first after the prefix. Then type, entityType and targetMode follow as
        /// three enum ints.
        /// </summary>
        static void __game_ai_machine_condition_core_aicon_targetmode__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (game.ai.machine.condition.core.AICon_TargetMode)cpx;
            p.useReplace = ba.ReadBool();
            p.replaceLua = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.compare = ba.ReadBool();
            p.type = (game.ai.entity.TargetType)ba.ReadInt();
            p.entityType = (game.ai.entity.EntityType)ba.ReadInt();
            p.targetMode = (game.mono.data.ActionMode)ba.ReadInt();
        }
        /// <summary>
        /// State readers have no useReplace prefix. They read stateName, two bools and then
        /// priority. CpxState_Action adds useStatePriority and loops after priority.
        /// </summary>
        static void __pure_statemachine_machine_cpxstate_action__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.machine.CpxState_Action)cpx;
            p.stateName = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.isDefault = ba.ReadBool();
            p.isEnter = ba.ReadBool();
            p.priority = ba.ReadInt();
            p.useStatePriority = ba.ReadBool();
            p.loops = ba.ReadInt();
        }
        /// <summary>
        /// The four state fields shared by every state reader, with nothing after priority.
        /// </summary>
        static void __pure_statemachine_machine_cpxstate_any__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.machine.CpxState_Any)cpx;
            p.stateName = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.isDefault = ba.ReadBool();
            p.isEnter = ba.ReadBool();
            p.priority = ba.ReadInt();
        }
        /// <summary>
        /// Same four fields as CpxState_Any.
        /// </summary>
        static void __pure_statemachine_machine_cpxstate_exit__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.machine.CpxState_Exit)cpx;
            p.stateName = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.isDefault = ba.ReadBool();
            p.isEnter = ba.ReadBool();
            p.priority = ba.ReadInt();
        }
        /// <summary>
        /// nameHash is read from the stream, not computed from name, so the two come from whatever
        /// the writer stored. defaultValue is a float for every CpxParameterType.
        /// </summary>
        static void __pure_statemachine_machine_cpxparameter__reader(pure.refactor.serialize.IByteReader ba, IList<string> sp, pure.stateMachine.machine.CpxCore cpx)
        {
            var p = (pure.stateMachine.machine.CpxParameter)cpx;
            p.name = pure.refactor.serialize.ByteArrayTools.ReadString(ba, sp);
            p.nameHash = ba.ReadInt();
            p.type = (pure.stateMachine.machine.CpxParameterType)ba.ReadInt();
            p.defaultValue = ba.ReadFloat();
        }
    }
}
