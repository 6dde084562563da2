/*
 * Connects Lua buff scripts and C# entities in both directions. SetMode, SetSightMask and
 * SetSlotLock call into Lua through functions read from the BridgeBuff Lua table. That table is
 * cached in s_bridge and dropped before each Lua reload, so the next call fetches it again. The
 * LuaNameSpace methods go the other way: Lua passes entity ids, id_to_entity resolves each one,
 * and the method attaches a buff object to the entity or sets a field on it. An unknown id logs a
 * warning and the call does nothing, and the buffId given at attach time is what HideBuff and
 * ExpendBuff match later.
 */
using System;
using game.ai.auxliliary;
using pure.utils.animation;
using game.ai.entity;
using pure.utils.color;
using game.ai.machine.vo;
using game.ai.personality;
using game.manager;
using game.mono.data;
using game.physic;
using pure.lua;
using pure.utils.debug;
using UnityEngine;
using XLua;
using ActionMode = game.mono.data.ActionMode;
using BuffControlMode = game.mono.data.BuffControlMode;

namespace game.lua
{
    [LuaCallCSharp, LuaNameSpace]
    public static class BridgeCallBuff
    {
        /// <summary>
        /// Filled by ensure_manager from s_bridge, and filled again whenever s_bridge has been
        /// cleared, so after a reload they point at the reloaded script's functions.
        /// </summary>
        static LuaFunction set_buff_mode, set_sight_mask, set_slot_lock;

        static LuaTable s_bridge;

        /// <summary>
        /// Removing the handler before adding it keeps at most one subscription to onPreReload.
        /// </summary>
        static BridgeCallBuff()
        {
            LuaManager.onPreReload -= on_lua_clean;
            LuaManager.onPreReload += on_lua_clean;
        }

        static void on_lua_clean()
        {
            // Releases the Lua table reference before the Lua side reloads; setting it to null
            // makes the next ensure_manager look the table up again.
            s_bridge?.Dispose();
            s_bridge = null;
        }

        static void ensure_manager()
        {
            // Returns early while the cached table is held, so the lookup and the three GetBridge
            // calls run only on first use or after on_lua_clean.
            if (s_bridge) return;
            // A missing BridgeBuff table throws, so the three outbound calls fail loudly instead
            // of being skipped.
            if (!LuaManager.TryGet(LuaEnvType.BridgeBuff, out s_bridge))
                throw new Exception($"[{LuaEnvType.BridgeBuff}.lua] lost");
            LuaManager.GetBridge(s_bridge, "setBuffMode", out set_buff_mode);
            LuaManager.GetBridge(s_bridge, "setSightMask", out set_sight_mask);
            LuaManager.GetBridge(s_bridge, "setSlotLock", out set_slot_lock);
        }

        /// <summary>
        /// BlackList keeps this C#-to-Lua call out of XLua's generated bindings. The enum reaches
        /// Lua as its int value.
        /// </summary>
        [BlackList]
        public static void SetMode(long entity, BuffControlMode mode)
        {
            ensure_manager();
            set_buff_mode.Action(entity, (int)mode);
        }

        [BlackList]
        public static void SetSightMask(long entity, bool sightMask)
        {
            ensure_manager();
            set_sight_mask.Action(entity, sightMask);
        }

        [BlackList]
        public static void SetSlotLock(long entity, int slots)
        {
            ensure_manager();
            set_slot_lock.Action(entity, slots);
        }

        /// <summary>
        /// Every caller checks the result for null. The warning prints the id in hex, so id 255 is
        /// logged as "FF".
        /// </summary>
        static IModelEntity id_to_entity(long entityId)
        {
            var ret = EntityManager.Find<IModelEntity>(entityId);
            if (ret == null)
                GlobalLogger.Warn($"entity : {entityId:X} is not find");
            return ret;
        }

        [LuaNameSpace]
        public static void ShowBuff(long entityId, long buffId, string prefab, string bone, double duetime)
        {
            var enti = id_to_entity(entityId);
            if (enti != null)
            {
                // The buffId stored in the renderer is the key HideBuff later passes to
                // BuffCollection.Remove.
                var render = new BuffRenderer(buffId, prefab, bone, duetime);
                enti.Attach(render);
            }
        }

        [LuaNameSpace]
        public static void HideBuff(long entityId, long buffId)
        {
            var enti = id_to_entity(entityId);
            if (enti != null)
            {
                BuffCollection.Remove(enti, buffId);
            }
        }

        [LuaNameSpace]
        public static void ExpendBuff(long entityId, long buffId, double due)
        {
            var enti = id_to_entity(entityId);
            if (enti == null)
                return;
            // Scans every attachment rather than stopping at the first hit, so all IAuxBuff
            // entries sharing this buffId get ExpendTime(due). If none match, the call has no
            // effect.
            for (var i = 0; i < enti.countAttaches; i++)
            {
                if (enti.GetAttachAt(i) is IAuxBuff aux && aux.buffId == buffId)
                    aux.ExpendTime(due);
            }
        }

        [LuaNameSpace]
        public static void AddBuffControl(long entityId, long buffId, double due, int code)
        {
            var enti = id_to_entity(entityId);
            if (enti != null)
            {
                // The int code from Lua is cast straight to BuffControlMode, so Lua must use the
                // same numbering as the enum.
                var contr = new AuxBuff_Control(buffId, due, (BuffControlMode)code);
                enti.Attach(contr);
            }
        }

        [LuaNameSpace]
        public static void AddBlockBuffControl(long entityId, long buffId, double due, int code)
        {
            var enti = id_to_entity(entityId);
            if (enti != null)
            {
                var contr = new AuxBuff_BlockControl(buffId, due, (BuffControlMode)code);
                enti.Attach(contr);
            }
        }

        [LuaNameSpace]
        public static void AddSightMask(long entityId, long buffId, double due, Vector2 range)
        {
            var enti = id_to_entity(entityId);
            if (enti != null)
            {
                var contr = new AuxBuff_SightMask(buffId, range, due);
                enti.Attach(contr);
            }
        }

        [LuaNameSpace]
        public static void BreakOnHit(long entityId, long buffId, double due)
        {
            var enti = id_to_entity(entityId);
            if (enti != null)
            {
                var contr = new AuxBuff_BreakOnHit(buffId, due);
                enti.Attach(contr);
            }
        }

        [LuaNameSpace]
        public static void SetAnimator(long entityId, long buffId, int name, int type, float value, double due)
        {
            var enti = id_to_entity(entityId);
            if (enti != null)
            {
                var contr = new AuxBuff_SetAnimator(buffId, name, type, value, due);
                enti.Attach(contr);
            }
        }
        
        /// <summary>
        /// Lua calls this to turn an animator parameter name into the int hash that SetAnimator
        /// takes as its name argument.
        /// </summary>
        [LuaNameSpace]
        public static int GetAnimatorHash(string name) => AnimatorType.GetHash(name);

        [LuaNameSpace]
        public static void SetColor(long entityId, long buffId, int value, double due)
        {
            var enti = id_to_entity(entityId);
            if (enti != null)
            {
                // The packed int from Lua is converted by ColorUtils, so Lua must pack colors the
                // way IntToColor reads them.
                var color = ColorUtils.IntToColor(value);
                var contr = new AuxBuff_Color(buffId, due, color);
                enti.Attach(contr);
            }
        }

        [LuaNameSpace]
        public static void SetForceColor(long entityId, long buffId, int value, double due)
        {
            var enti = id_to_entity(entityId);
            if (enti != null)
            {
                var color = ColorUtils.IntToColor(value);
                var contr = new AuxBuff_ForceColor(buffId, due, color);
                enti.Attach(contr);
            }
        }

        [LuaNameSpace]
        public static void SetRelation(long entityId, long buffId, int value, double due)
        {
            var enti = id_to_entity(entityId);
            if (enti != null)
            {
                // The int value is cast directly to Relation, so Lua must send the enum's numeric
                // values.
                var contr = new AuxBuff_Relation(buffId, due, (Relation)value);
                enti.Attach(contr);
            }
        }

        [LuaNameSpace]
        public static void SetProperties(long entityId, long buffId, double due, LuaTable data)
        {
            var enti = id_to_entity(entityId);
            if (enti != null)
            {
                // The Lua table is handed to the buff as is, so its keys are read by
                // AuxBuff_Properites, not here.
                var contr = new AuxBuff_Properites(buffId, data, due);
                enti.Attach(contr);
            }
        }

        [LuaNameSpace]
        public static void SetThink(long entityId, long buffId, double due, int phase, string assets)
        {
            var enti = id_to_entity(entityId);
            if (enti != null)
            {
                // The phase int is cast to ThinkPhase, and assets is passed through unchanged for
                // the buff to load.
                var contr = new AuxBuff_ThinkTree(buffId, due, (ThinkPhase)phase, assets);
                enti.Attach(contr);
            }
        }

        [LuaNameSpace]
        public static void AddSpeedBuff(long entityId, long buffId, float ceoff, double duetime)
        {
            var enti = id_to_entity(entityId);
            // The null-conditional attaches only when the id resolved. The constructor takes
            // duration before the coefficient, the reverse of this method's parameter order.
            enti?.Attach(new AuxBuff_Speed(buffId, duetime, ceoff));
        }

        [LuaNameSpace]
        public static void AddWindzone(long entityId, long buffId, double due, Vector2 dir, float force)
        {
            var enti = id_to_entity(entityId);
            enti?.Attach(new AuxBuff_Windzone(buffId, due, dir, force));
        }

        [LuaNameSpace]
        public static void AddSceneFx(long entityId, long buffId, double due, Vector2 dir, string prefab)
        {
            var enti = id_to_entity(entityId);
            enti?.Attach(new AuxBuff_SceneFx(buffId, due, dir, prefab));
        }

        [LuaNameSpace]
        public static void SkipHit(long entityId, double duetime)
        {
            var enti = id_to_entity(entityId);
            if (enti != null)
            {
                // Sets a field on the buff collection instead of attaching a timed buff, so a
                // later SkipHit call overwrites the earlier duration.
                enti.buffCollection.skipHitDuetime = duetime;
            }
        }
        
        [LuaNameSpace]
        public static void EnterExecute(long entityId, long owner)
        {
            // Both ids must resolve. If either is unknown, the entity's mode and targets stay
            // untouched, so a half-entered execute state cannot happen.
            var enti = id_to_entity(entityId);
            if (enti != null)
            {
                var ownerEnti = id_to_entity(owner);
                if (ownerEnti != null)
                {
                    enti.mode = ActionMode.Execute;
                    enti.targets.Set(TargetType.Executor, ownerEnti);
                }
            }
        }

        [LuaNameSpace]
        public static void PlaySkill(long sideA, long sideB, IAttackSource source)
        {
            var enti = id_to_entity(sideA);
            // Target is null when sideB equals sideA or is -1, and in those cases sideB is never
            // looked up, so no warning is logged. For example, PlaySkill(5, 5, src) casts with no
            // target.
            var target = sideA == sideB || sideB == -1 ? null : id_to_entity(sideB);
            if (enti != null)
            {
                var vo = new AttackVO(source, true, AttackVoInfoType.FullInfo);
                // An AttackVO flagged with error is dropped without any log, so a bad source from
                // Lua just produces no skill.
                if (!vo.error)
                    enti.Attach(new Aux_Skill(vo, target));
            }
        }
        
        [LuaNameSpace]
        public static void PushSkill(long sideA, long sideB, IAttackSource source)
        {
            var enti = id_to_entity(sideA);
            var target = sideA == sideB || sideB == -1 ? null : id_to_entity(sideB);
            if (enti == null)
                return;
            var vo = new AttackVO(source, true, AttackVoInfoType.FullInfo);
            if (!vo.error)
            {
                // Queued as an assigned-position attack. Position and target are copied from the
                // target only when one resolved; otherwise vo keeps the position it was built
                // with.
                vo.type = FireLocation.AssignPosition;
                if (target != null)
                {
                    vo.target = target;
                    vo.position = target.position;
                }
                // Unlike PlaySkill, this adds to the attack collection instead of attaching an
                // Aux_Skill, so the entity processes it through its attack queue.
                enti.attackCollection.Add(vo);
            }
        }

        [LuaNameSpace]
        public static void AddShield(long sideA, long buffId, double due, LuaTable setting)
        {
            var self = id_to_entity(sideA);
            // The settings table goes to the shield unchanged, and nothing is attached when the id
            // is unknown.
            self?.Attach(new AuxBuff_Shield(buffId, due, setting));
        }

        [LuaNameSpace]
        public static void AddGoldBell(long sideA, long buffId, double due, LuaTable setting)
        {
            var self = id_to_entity(sideA);
            // Same pattern as AddShield, with the setting table read by AuxBuff_GoldBell.
            self?.Attach(new AuxBuff_GoldBell(buffId, due, setting));
        }

        [LuaNameSpace]
        public static void AddAntiHit(long sideA, long buffId, double due, float anitHit)
        {
            var self = id_to_entity(sideA);
            // The float from Lua is passed as the buff's value together with buffId and duration.
            self?.Attach(new AuxBuff_AnitHit(buffId, due, anitHit));
        }
    }
}
