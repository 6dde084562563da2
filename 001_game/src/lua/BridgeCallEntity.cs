/*
 * Exposes game entities to Lua scripts as static calls that take a numeric entity id. Most calls
 * resolve the id through EntityManager, log a warning and do nothing (or return a neutral value
 * such as 0, false, null or the input) when the entity is missing, and otherwise set a property or
 * attach a helper object to the entity. A few calls act on the followed player from SceneCenter,
 * or on global registries such as EntityManager.detectMode, MapManager and LuaSceneLocker. Create
 * must run before any call that looks its id up, and AddToMap is a separate step after it.
 */
using System.Collections.Generic;
using game.ai.client;
using game.ai.entity;
using game.ai.machine;
using game.ai.machine.vo;
using game.ai.scenetree;
using game.ai.utils;
using game.manager;
using game.mono;
using game.mono.ai;
using game.mono.data;
using game.mono.data.npc;
using game.mono.mono;
using game.physic;
using game.ui;
using pure.assetdb;
using pure.lua;
using pure.stateMachine;
using pure.stateMachine.machine;
using pure.utils.animation;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;
using XLua;
using DropCreator = game.ai.entity.DropCreator;
using FocusTargetSwitcher = game.ai.entity.FocusTargetSwitcher;
using GlobalLogger = pure.utils.debug.GlobalLogger;
using IAttackSource = game.ai.machine.vo.IAttackSource;
using Object = System.Object;
using Teleport_Dll = game.mono.mono.Teleport_Dll;

namespace game.lua
{
    [LuaCallCSharp]
    [LuaNameSpace]
    public static class BridgeCallEntity
    {
        /// <summary>
        /// Kept out of the Lua bindings by xLua's BlackList attribute, so Lua sets these four
        /// static values only through SetHost, SetHero, SetCareer and SetGender, and C# reads them
        /// directly.
        /// </summary>
        [BlackList]
        public static long hostId;
        [BlackList]
        public static int heroId;
        [BlackList]
        public static int careerId;
        [BlackList]
        public static int gender;

        [LuaNameSpace]
        public static void SetHost(long val)
        {
            hostId = val;
        }

        [LuaNameSpace]
        public static void SetHero(int val)
        {
            heroId = val;
        }

        [LuaNameSpace]
        public static void SetCareer(int val)
        {
            careerId = val;
        }

        [LuaNameSpace]
        public static void SetGender(int val)
        {
            gender = val;
        }

        /// <summary>
        /// Shortcut for the common IModelEntity lookup, so every caller gets the same logged
        /// warning on a miss.
        /// </summary>
        private static IModelEntity id_to_entity(long entityId)
        {
            return id_to_entity<IModelEntity>(entityId);
        }

        /// <summary>
        /// Returns null, never throws, when no entity of type T has this id; the warning prints the
        /// id in hexadecimal, so id 255 shows as "FF".
        /// </summary>
        private static T id_to_entity<T>(long entityId) where T : class, IEntity
        {
            var e = EntityManager.Find<T>(entityId);
            if (null == e)
            {
                GlobalLogger.Warn($"entity : {entityId:X} is not find");
                return null;
            }

            return e;
        }

        [LuaNameSpace]
        public static void SystemCopyString(string val)
        {
            // Writes the text to the OS clipboard through Unity's GUIUtility.
            GUIUtility.systemCopyBuffer = val;
        }

        [LuaNameSpace]
        public static void InitEntityMode(long entityId, int mode, double time)
        {
            var e = id_to_entity(entityId);
            if (null != e)
            {
                // A Dead mode also hides the entity, and this happens before the mode itself is
                // assigned.
                if (mode == (int)ActionMode.Dead)
                {
                    e.visible = false;
                }

                e.mode = (ActionMode)mode;
                // The mode time is stored only when the entity carries data; otherwise the mode
                // alone changes.
                e.data?.SetModeTime((ActionMode)mode, time);
            }
        }

        [LuaNameSpace]
        public static void PlaySceneAct(long entityId, int mode, LuaFunction callback)
        {
            var e = id_to_entity(entityId);
            // A missing entity still answers the callback with false right away, so the Lua side
            // is not left waiting for a result.
            if (null == e)
            {
                callback?.Action(false);
                return;
            }

            // The action type and the callback go to an Aux_RunTree attached to the entity; that
            // attachment is what later invokes the callback.
            var tb = new Aux_RunTree((ActionType)mode, callback);
            e.Attach(tb);
        }

        [LuaNameSpace]
        public static void SetMode(long entityId, int mode)
        {
            var cmp = id_to_entity(entityId);
            if (null != cmp)
            {
                cmp.mode = (ActionMode)mode;
            }
        }

        [LuaNameSpace]
        public static int GetMode(long entityId)
        {
            var cmp = id_to_entity(entityId);
            if (cmp is null)
            {
                // 0 is also returned for a missing entity, so Lua cannot tell that case apart from
                // a real mode whose value is 0.
                return 0;
            }

            return (int)cmp.mode;
        }

        [LuaNameSpace]
        public static double GetModeTime(long id, int mode)
        {
            var cmp = id_to_entity(id);
            if (null == cmp)
            {
                return 0;
            }

            // Both a missing entity and missing data give 0.
            var data = cmp.data;
            if (null == data)
            {
                return 0d;
            }

            return data.GetModeTime((ActionMode)mode);
        }

        [LuaNameSpace]
        public static void SetModeTime(long id, int mode, double time)
        {
            var cmp = id_to_entity(id);
            if (null != cmp && null != cmp.data)
            {
                cmp.data.SetModeTime((ActionMode)mode, time);
            }
        }

        [LuaNameSpace]
        public static void SetInteractive(long entityId, bool val)
        {
            var cmp = id_to_entity(entityId);
            if (null != cmp)
            {
                cmp.interactive = val;
            }
        }

        [LuaNameSpace]
        public static bool GetInteractive(long entityId)
        {
            var cmp = id_to_entity(entityId);
            // A missing entity reads as not interactive.
            return cmp?.interactive ?? false;
        }

        [LuaNameSpace]
        public static void ChangeState(long entityId, LuaTable tb, int layer)
        {
            var cmp = id_to_entity(entityId);
            if (null != cmp)
            {
                // The table must hold a string under "stateName"; the whole table is still handed
                // on with it, so the state can read its other keys.
                if (!tb.TryGet("stateName", out string stateName))
                {
                    GlobalLogger.Log("changeState, no stateName found");
                    return;
                }

                cmp.ChangeState(stateName, layer, tb);
            }
        }

        [LuaNameSpace]
        public static int GetAnimatorHash(string name)
        {
            // Lua converts a parameter name to its hash once, then passes the integer to
            // SetAnimator.
            return AnimatorType.GetHash(name);
        }

        [LuaNameSpace]
        public static void SetAnimator(long id, int name, int type, float val)
        {
            var cmp = id_to_entity(id);
            if (null != cmp)
            {
                // The integer must be a value of Unity's AnimatorControllerParameterType, for
                // example 1 for Float or 9 for Trigger; val carries the value for every parameter
                // kind.
                AnimatorControllerParameterType parameterType = (AnimatorControllerParameterType)type;
                new AnimatorSetJob().Call(cmp, name, parameterType, val);
            }
        }

        [LuaNameSpace]
        public static void PlayAnimQueue(long entityId, game.ai.machine.vo.AnimVO[] voList)
        {
            id_to_entity(entityId)?.Attach(new game.ai.auxliliary.Aux_AnimQueue(voList));
        }

        [LuaNameSpace]
        public static void CreateMachine(long entityId, string machine)
        {
            var entity = id_to_entity(entityId);
            if (null != entity)
            {
                // An unknown machine name logs an error and leaves the entity's current controller
                // unchanged.
                if (!MachineFileUtils.TryGet(machine, out CpxController source))
                {
                    GlobalLogger.Error($"machine {machine} not found");
                    return;
                }

                entity.runtimeController.ChangeSource(source);
            }
        }

        [LuaNameSpace]
        public static void CreateSummon(long host, LuaTable tb)
        {
            var cmp = id_to_entity(host);
            if (null != cmp)
            {
                // Without a position the summon attachment gets only the table;
                // CreateSummonOnPosition adds an explicit point.
                var tag = new Aux_CreateSummonNpc(tb);
                cmp.Attach(tag);
            }
        }

        [LuaNameSpace]
        public static void CreateSummonOnPosition(long host, UnityEngine.Vector3 p, LuaTable tb)
        {
            var cmp = id_to_entity(host);
            if (null != cmp)
            {
                var tag = new Aux_CreateSummonNpc(tb, p);
                cmp.Attach(tag);
            }
        }


        [LuaNameSpace]
        public static UnityEngine.Vector3 GetNearestPassablePosition(long entity, UnityEngine.Vector3 v)
        {
            var ei = id_to_entity(entity);
            if (null == ei)
            {
                // Every failure path returns the input unchanged, so the caller always receives a
                // usable position.
                return v;
            }

            var space = ei.navScene;
            if (null == space)
            {
                return v;
            }

            UnityEngine.Vector3 dstPos = v;
            int layer = 0;
            // The search starts from v on layer 0 and uses the entity's radius; if it fails,
            // dstPos is reset to v, so the result is v projected onto the surface.
            if (!space.TryGetNearestPassablePosition(ref dstPos, ref layer, ei.radius))
            {
                dstPos = v;
            }

            return space.GetSurface(dstPos);
        }

        [LuaNameSpace]
        public static void DeleteSummon(long npcId)
        {
            var npc = id_to_entity(npcId);
            if (null != npc)
            {
                // Acts as a toggle: with no Aux_NpcLife one is attached with a zero value, and
                // with one present it is detached instead.
                Aux_NpcLife attach = npc.GetAttach<Aux_NpcLife>();
                if (null == attach)
                {
                    npc.Attach(new Aux_NpcLife(0d));
                }
                else
                {
                    npc.Detach(attach);
                }
            }
        }

        [LuaNameSpace]
        public static void MoveTo(long entityId, UnityEngine.Vector3 pos)
        {
            id_to_entity(entityId)?.MoveTo(pos);
        }

        [LuaNameSpace]
        public static UnityEngine.Vector3 GetPosition(long id)
        {
            // Looks up directly rather than through id_to_entity, so a missing id logs nothing and
            // yields the origin.
            var entity = EntityManager.Find<IModelEntity>(id);
            return null != entity ? entity.position : UnityEngine.Vector3.zero;
        }

        [LuaNameSpace]
        public static void MoveToEntrance(long entity, long entranceId)
        {
            var ei = id_to_entity(entity);
            if (null != ei)
            {
                Teleport_Dll.MoveToEntrance(ei, entranceId);
            }
        }

        [LuaNameSpace]
        public static void SetOrientation(long entityId, float val)
        {
            var e = id_to_entity(entityId);
            if (null != e)
            {
                e.orientation = val;
            }
        }

        [LuaNameSpace]
        public static float GetOrientation(long entityId)
        {
            var e = id_to_entity(entityId);
            if (null == e)
            {
                return 0f;
            }

            return e.orientation;
        }

        [LuaNameSpace]
        public static void SetSpeed(long entityId, float val)
        {
            var e = id_to_entity(entityId);
            if (null != e)
            {
                e.speed = val;
            }
        }

        [LuaNameSpace]
        public static void SetRVO(long entityId, float neighborDistance, float timeHorizon, float obstDistance,
            float timeHorizonObst)
        {
            var e = id_to_entity(entityId);
            if (null == e)
            {
                return;
            }

            // The RVO settings object is created on first use; after that all four fields are
            // overwritten on every call.
            var rvo = e.rvo;
            if (null == rvo)
            {
                e.rvo = new RvoData();
                rvo = e.rvo;
            }

            rvo.neighborDistance = neighborDistance;
            rvo.timeHorizon = timeHorizon;
            rvo.obstDistance = obstDistance;
            rvo.timeHorizonObst = timeHorizonObst;
        }

        [LuaNameSpace]
        public static void SetNavLayer(long entityId, short val)
        {
            var e = id_to_entity(entityId);
            if (null != e)
            {
                e.navLayer = val;
            }
        }

        [LuaNameSpace]
        public static void SetRelation(long entityId, int relation)
        {
            var e = id_to_entity(entityId);
            if (null != e)
            {
                e.relation = (Relation)relation;
            }
        }

        [LuaNameSpace]
        public static void SetType(long entityId, int type)
        {
            var e = id_to_entity(entityId);
            if (null != e)
            {
                e.entityType = (EntityType)type;
            }
        }

        [LuaNameSpace]
        public static void SetDetectMode(int mode)
        {
            // Sets one value shared by the whole EntityManager, not a setting of a single entity.
            EntityManager.detectMode = (DetectMode)mode;
        }

        [LuaNameSpace]
        public static void AutoSkill(long entityId, IAttackSource source)
        {
            var e = id_to_entity(entityId);
            if (null != e)
            {
                // An AttackVO that reports an error is dropped silently, and no trigger is set.
                var item = new AttackVO(source, true, AttackVoInfoType.FullInfo);
                if (!item.error)
                {
                    RpxController ctrl = e.runtimeController;
                    // The attack is queued in attackCollection before TRIGGER_AUTOSKILL is set on
                    // the runtime controller's parameters, so whatever reacts to the trigger
                    // already finds it queued.
                    e.attackCollection.Add(item);
                    ctrl.GetParam().SetTrigger(AIMachineParameter.TRIGGER_AUTOSKILL);
                }
            }
        }

        [LuaNameSpace]
        public static void ForceSkill(long entityId, IAttackSource source)
        {
            var e = id_to_entity(entityId);
            if (null != e)
            {
                var vo = new AttackVO(source, true, AttackVoInfoType.FullInfo);
                if (!vo.error)
                {
                    // Unlike AutoSkill, nothing is queued and no trigger is set; the attack goes
                    // to an Aux_SkillChangeBody attachment.
                    e.Attach(new Aux_SkillChangeBody(vo));
                }
            }
        }

        [LuaNameSpace]
        public static int GetAuxSkillCount(long id, int skillId)
        {
            var entity = id_to_entity(id);
            if (null == entity)
            {
                return 0;
            }

            // The list comes from a pooled wrapper; the using block disposes of it even on the
            // return inside it, so the list must not escape this method.
            using (RecycleListVO<game.ai.auxliliary.Aux_Skill> temp = new RecycleListVO<game.ai.auxliliary.Aux_Skill>())
            {
                List<game.ai.auxliliary.Aux_Skill> list = temp.list;
                entity.GetAttachs(list);
                int n = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    // Counts the attached Aux_Skill entries whose typeSkillId matches; for
                    // example, two attachments with skill 7 and one with skill 9 give 2 for
                    // skillId 7.
                    if (list[i].typeSkillId == skillId)
                    {
                        n++;
                    }
                }

                return n;
            }
        }

        [LuaNameSpace]
        public static void InvalidProperty(long entityId)
        {
            id_to_entity(entityId)?.propertyCollection.Clear();
        }

        [LuaNameSpace]
        public static void SetProperty(long entityId, int property, float val)
        {
            id_to_entity(entityId)?.propertyCollection.Set(property, val);
        }

        [LuaNameSpace]
        public static void AddEffect(long entityId, string prefab, float due)
        {
            // This overload tags the effect with uuid -1, so RemoveEffect can only reach it when
            // called with -1.
            id_to_entity(entityId)?.Attach(new DuetimeFxRenderer(prefab, due)
            {
                uuid = -1
            });
        }

        [LuaNameSpace]
        public static void AddEffect(long entityId, string prefab, float due, int effId)
        {
            id_to_entity(entityId)?.Attach(new DuetimeFxRenderer(prefab, due)
            {
                uuid = effId
            });
        }

        [LuaNameSpace]
        public static void RemoveEffect(long entityId, int effId)
        {
            var e = id_to_entity(entityId);
            if (null == e)
            {
                return;
            }

            // Every timed effect whose uuid equals effId is detached, so duplicates that share an
            // id are all removed.
            var list = e.GetAttachs<DuetimeFxRenderer>();
            foreach (var item in list)
            {
                if (item.uuid == effId)
                {
                    e.Detach(item);
                }
            }
        }

        [LuaNameSpace]
        public static void Create(long id, bool visible = true)
        {
            // The new LuaEntity is only registered in EntityManager; it is not placed on the map
            // until AddToMap is called with the same id.
            EntityManager.Add(new LuaEntity
            {
                id = id,
                navLayer = 0,
                visible = visible,
            });
        }

        [LuaNameSpace]
        public static void AddToMap(long entityId)
        {
            var e = id_to_entity(entityId);
            if (null != e)
            {
                MapManager.Add(e);
            }
        }

        [LuaNameSpace]
        public static void CreateDrops(IDropData data)
        {
            new DropCreator(data).Start();
        }

        [LuaNameSpace]
        public static void PickDrops(long id)
        {
            // Picking up needs the followed player as an IModelEntity; the drop is found without
            // the missing-id warning, and its data must be an Aux_Drop.
            var player = SceneCenter.followTarget as IModelEntity;
            if (null == player) return;
            var drop = EntityManager.Find<IModelEntity>(id);
            if (null != drop && drop.data is Aux_Drop data)
            {
                data.Pick(player);
            }
        }

        /// <summary>
        /// 设置对话
        /// </summary>
        [LuaNameSpace]
        public static void SetMovieLabel(long id, int index)
        {
            IModelEntity entity = id_to_entity(id);
            if (entity != null)
            {
                entity.missionSymbol = index;
            }
        }

        /// <summary>
        /// 获取对话
        /// </summary>
        [LuaNameSpace]
        public static LuaTable GetDialog(long id)
        {
            // Looked up as ISceneObject so that plain scene objects work too: model entities
            // supply the dialog data from an attachment, other objects from a child component.
            var entity = id_to_entity<ISceneObject>(id);
            if (null == entity) return null;
            var modelEntity = entity as IModelEntity;
            var data = null != modelEntity ? modelEntity.GetAttach<NpcDialogData_Dll>() : entity.GetComponentInChildren<NpcDialogData_Dll>();
            if (null == data)
            {
                return null;
            }

            return data.GetData();
        }

        [LuaNameSpace]
        public static bool CanTeleportUse(long id)
        {
            var player = SceneCenter.followTarget as IModelEntity;
            if (null == player) return false;

            var portal = id_to_entity<ISceneObject>(id);
            if (null == portal)
            {
                Debug.LogError("no teleport");
                return false;
            }

            // The result relies on Unity's object-to-bool conversion, which is false for a missing
            // or destroyed Teleport_Dll component.
            var teleport = portal.GetComponentInChildren<Teleport_Dll>();
            return teleport && teleport.IsAvailable(player);
        }

        [LuaNameSpace]
        public static void SetTeleportActive(long id, bool val)
        {
            var portal = id_to_entity<ISceneObject>(id);
            if (null != portal)
            {
                var teleport = portal.GetComponentInChildren<Teleport_Dll>();
                if (teleport)
                {
                    teleport.activeValue = val;
                }
            }
        }

        [LuaNameSpace]
        public static long GetTarget(long entity, int targetType)
        {
            var cmp = id_to_entity<IModelEntity>(entity);
            if (null == cmp)
            {
                return 0;
            }

            // Returns the id held in the requested target slot, or 0 when the entity is missing.
            return (long)cmp.targets.GetSlot((TargetType)targetType);
        }

        [LuaNameSpace]
        public static bool CalcDropPosition(long dropper, UnityEngine.Vector2 horizontalRange, out UnityEngine.Vector3 src, out UnityEngine.Vector3 dst)
        {
            src = UnityEngine.Vector3.zero;
            dst = UnityEngine.Vector3.zero;
            var dropEntity = id_to_entity<IModelEntity>(dropper);
            if (null == dropEntity)
            {
                return false;
            }

            src = dropEntity.position;
            // Distance is a random point in the given range plus the entity's radius plus 0.5;
            // with range (1,3), nextRandom 0.5 and radius 0.5 it is 2 + 0.5 + 0.5 = 3.
            var len = UnityEngine.Mathf.Lerp(horizontalRange.x, horizontalRange.y, dropEntity.nextRandom) + dropEntity.radius + 0.5f;
            // A second read of nextRandom picks the starting heading, scaled into 0 to 360
            // degrees.
            var angle = dropEntity.nextRandom * 360f;
            dst = src + VectorMath.Rotate(Vector3.forward, angle) * len;
            if (null != dropEntity.navScene)
            {
                var navScene = dropEntity.navScene;
                float interval = angle;
                // On a nav scene, 13 directions are tried from the random heading in 30-degree
                // steps, and the first passable point wins; if none passes, dst stays at the first
                // candidate. The method returns true whenever the entity exists.
                for (int i = 0; i <= 12; i++)
                {
                    Vector3 bp = src + VectorMath.Rotate(Vector3.forward, interval) * len;
                    if (navScene.GetPassable(bp))
                    {
                        dst = bp;
                        break;
                    }

                    interval += 30;
                }
            }

            return true;
        }

        [LuaNameSpace]
        public static void UnlockStun(long entityId)
        {
            var cmp = id_to_entity<IModelEntity>(entityId);
            if (null != cmp)
            {
                // Setting breakFrame to the entity's current frame is what releases the stun in
                // the hit collection.
                cmp.hitCollection.breakFrame = cmp.time.frame;
            }
        }
        
        [LuaNameSpace]
        public static float Distance(long ida, long idb)
        {
            var ac = id_to_entity<IModelEntity>(ida);
            var bc = id_to_entity<IModelEntity>(idb);
            // A missing entity, or the same id given twice, gives a distance of 0.
            if (null == ac || null == bc || ReferenceEquals(ac, bc))
            {
                return 0;
            }

            return ac.DistanceTo(bc);
        }
        
        [LuaNameSpace]
        public static void Dispose(long entityId)
        {
            id_to_entity(entityId)?.Dispose();
        }

        [LuaNameSpace]
        public static void ChangeRenderer(long id, RenderSlot[] slots)
        {
            // Render slot changes are delegated to ChangeRender, which takes the id itself rather
            // than a resolved entity.
            new ChangeRender().Call(id, slots);
        }
        
        public static void ChangeRenderer(long id, LuaTable slots)
        {
            // This overload lacks the LuaNameSpace attribute; it converts the Lua table into a
            // RenderSlot array and then follows the same path.
            new ChangeRender().Call(id, slots.Cast<RenderSlot[]>());
        }

        [LuaNameSpace]
        public static void CreateNpcInstance(long id)
        {
            NpcInstance_Dll instance;
            // Two distinct failures are logged: no instance is registered for the id, or one is
            // registered but converts to false under Unity's object check.
            if (!NpcInstance_Dll.TryGetInstance(id, out instance))
            {
                GlobalLogger.Warn($"npc instance {id:X8} lost");
                return;
            }

            if (!instance)
            {
                GlobalLogger.Warn($"npc instance {id:x8} get, but bool is false ");
                return;
            }

            instance.Make();
        }

        [LuaNameSpace]
        public static void SetAutoMode(long id, int val)
        {
            var e = id_to_entity<IModelEntity>(id);
            if (null != e)
            {
                // The mode is changed only when an Aux_AutoMode is already attached; none is
                // created here.
                var auto = e.GetAttach<Aux_AutoMode>();
                if (null != auto)
                {
                    auto.auto = (AutoMode)val;
                }
            }
        }

        [LuaNameSpace]
        public static int GetAutoMode(long id)
        {
            var e = id_to_entity<IModelEntity>(id);
            if (null == e)
            {
                return 0;
            }
            else
            {
                // Missing entity and missing attachment both read as 0.
                var auto = e.GetAttach<Aux_AutoMode>();
                if (null == auto)
                {
                    return 0;
                }

                return (int)auto.auto;
            }
        }

        [LuaNameSpace]
        public static void SwitchFocusTarget(int entitType, bool usePlaceSetting)
        {
            // Only entity types in 0 to 255 are accepted.
            if (entitType >= 0 && entitType < 0x100)
            {
                var player = SceneCenter.followTarget as IModelEntity;
                // Switching targets needs a followed player that is not standing in terrain
                // flagged Safe; the switcher always looks for enemies.
                if (null != player && (player.terrain & TerrainLayer.Safe) == 0)
                {
                    var switcher = new FocusTargetSwitcher
                    {
                        entityType = (EntityType)entitType,
                        self = player,
                        usePlaceSetting = usePlaceSetting,
                        relation = Relation.Enemy,
                    };
                    switcher.Execute();
                }
            }
        }

        [LuaNameSpace]
        public static void LockSceneIO(LuaTable locker)
        {
            // Lua tables are registered as scene locks here and must be passed to UnlockSceneIO to
            // release them.
            LuaSceneLocker.Add(locker);
        }

        [LuaNameSpace]
        public static void UnlockSceneIO(LuaTable locker)
        {
            LuaSceneLocker.Remove(locker);
        }

        [LuaNameSpace]
        public static void BindOwner(long id, long follow)
        {
            var related = EntityManager.Find<IModelEntity>(id);
            if (null != related)
            {
                // The owner is stored only when the entity's data is an Aux_ServerData; any other
                // data leaves the call without effect.
                var auxServerData = related.data as game.ai.client.Aux_ServerData;
                if (null != auxServerData)
                {
                    auxServerData.owner = follow;
                }
            }
        }
        
    }
}
