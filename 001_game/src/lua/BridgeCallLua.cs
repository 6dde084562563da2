/*
 * Calls from C# into the Lua table registered as "BridgeCallLua". Each public method first makes
 * sure the table and its function handles are bound, then forwards entity ids and arguments to one
 * Lua function and returns that function's result. Binding is lazy: the first call to any method
 * runs ensure_manager, which resolves every handle in one pass, including the handles in the DEBUG
 * region. A Lua reload raises LuaManager.onPreReload, which clears s_bridge so that the next call
 * resolves all handles again from the reloaded table. Entities are passed to Lua by their id.
 */
using pure;
using pure.database;
using pure.lua;
using game.ai.entity;
using System;
using XLua;
using game.ai.personality;
using game.mono.data.npc;
using game.manager;
using UnityEngine;
using game.mono.data;
namespace game.lua
{
	public static class BridgeCallLua
	{
		/// <summary>
		/// Cached handles to Lua functions, all filled in one pass by ensure_manager and refilled
		/// after a reload. Methods that test a handle for null return a default result instead of
		/// calling it.
		/// </summary>
		static LuaFunction create_npc;
		static LuaFunction get_monstertype;
		static LuaFunction summon_npc;
		static LuaFunction set_summon_host;
		static LuaFunction dispose;
		static LuaFunction talk_npc;
		static LuaFunction pick_drop;
		static LuaFunction rebirth;
		static LuaFunction surround_npc;
		static LuaFunction set_focus;
		static LuaFunction enter_region;
		static LuaFunction open_drop_box;
		static LuaFunction call_npc_func;
		static LuaFunction make_interactive_drop;
		static LuaFunction get_thing;
        static LuaFunction set_batch_property;
        static LuaFunction activate_station;
        static LuaFunction save_record;
        static LuaFunction call_collect;
        static LuaFunction call_pathfinish;
        static LuaFunction change_action_mode;
        static LuaFunction part_off;
        static LuaFunction activate_mission;
        static LuaFunction random_teleport;
        static LuaFunction check_module;
        static LuaFunction check_bet_pick;
        static LuaFunction get_func;
        static LuaFunction get_property;
        static LuaFunction get_pick_range_add;
        static LuaFunction get_system_time;
        static LuaFunction set_opmode;
          
        /// <summary>
        /// The resolved Lua table. While it is unset, ensure_manager rebinds every handle.
        /// </summary>
        static LuaTable s_bridge;
        /// <summary>
        /// Removing the handler before adding it keeps exactly one on_lua_clean subscription on
        /// onPreReload.
        /// </summary>
        static BridgeCallLua(){
            LuaManager.onPreReload -= on_lua_clean;
            LuaManager.onPreReload += on_lua_clean;
        }
        /// <summary>
        /// Drops only the table reference. The function handles keep their values until
        /// ensure_manager overwrites them on the next call.
        /// </summary>
        static void on_lua_clean(){
            s_bridge = null;
        }


		/// <summary>
		/// Binds on first use and again after each reload. It throws when no "BridgeCallLua" table
		/// is registered, so every public wrapper fails with an exception instead of calling into a
		/// script that is not loaded.
		/// </summary>
		static void ensure_manager()
		{
            if (!s_bridge)
            {
                if (!LuaManager.TryGet("BridgeCallLua", out s_bridge))
                {
                    throw new Exception("BridgeCallLua lost");
                }

                LuaManager.GetBridge(s_bridge, "createNpc", out create_npc);
                LuaManager.GetBridge(s_bridge, "getMonsterType", out get_monstertype);
                LuaManager.GetBridge(s_bridge, "summonNpc", out summon_npc);
                LuaManager.GetBridge(s_bridge, "setSummonHost", out set_summon_host);
                LuaManager.GetBridge(s_bridge, "dispose", out dispose);
                LuaManager.GetBridge(s_bridge, "talkNpc", out talk_npc);
                LuaManager.GetBridge(s_bridge, "collect", out call_collect);
                LuaManager.GetBridge(s_bridge, "pathFinish", out call_pathfinish);
                LuaManager.GetBridge(s_bridge, "pickDrop", out pick_drop);
                LuaManager.GetBridge(s_bridge, "rebirth", out rebirth);
                LuaManager.GetBridge(s_bridge, "surroundNpc", out surround_npc);
                LuaManager.GetBridge(s_bridge, "setFocus", out set_focus);
                LuaManager.GetBridge(s_bridge, "enterRegion", out enter_region);
                LuaManager.GetBridge(s_bridge, "openDropBox", out open_drop_box);
                LuaManager.GetBridge(s_bridge, "callNpcFunc", out call_npc_func);
                LuaManager.GetBridge(s_bridge, "makeInteactiveDrop", out make_interactive_drop);
                LuaManager.GetBridge(s_bridge, "activateStation", out activate_station);
                LuaManager.GetBridge(s_bridge, "changeActionMode", out change_action_mode);
                LuaManager.GetBridge(s_bridge, "partOff", out part_off);
                LuaManager.GetBridge(s_bridge, "activateMission", out activate_mission);
                LuaManager.GetBridge(s_bridge, "randomTeleport", out random_teleport);
                LuaManager.GetBridge(s_bridge, "getPickRangeAdd", out get_pick_range_add);
                LuaManager.GetBridge(s_bridge, "setOpMode", out set_opmode);

                LuaManager.GetBridge(s_bridge, "get", out get_func);
                LuaManager.GetBridge(s_bridge, "getProperty", out get_property);
                LuaManager.GetBridge(s_bridge, "getThing", out get_thing);
                LuaManager.GetBridge(s_bridge, "setBatchProperties", out set_batch_property);
                LuaManager.GetBridge(s_bridge, "saveRecord", out save_record);
                LuaManager.GetBridge(s_bridge, "checkModule", out check_module);
                LuaManager.GetBridge(s_bridge, "checkBetPick", out check_bet_pick);
                LuaManager.GetBridge(s_bridge, "getSystemTime", out get_system_time);
                // The debug handles are bound in the same pass, so they are also refreshed after a
                // reload.
                init_debuger(s_bridge);
            }
		}

		public static void CreateNpc(int typeId, IModelEntity entity)
		{
			ensure_manager();
			// Lua reports success as a bool. A false result is only logged; no other action is
			// taken here.
			if (!create_npc.Func<int, long, bool>(typeId, entity.id))
			{
				Debug.LogError($"Npc {entity.name}.id == {entity.id} Create Error");
			}
		}

		public static MonsterType GetMonsterType(IModelEntity entity)
		{
			ensure_manager();
			// A raw -1 is mapped to 0 before the cast, so -1 and 0 both give (MonsterType)0, while
			// 3 gives (MonsterType)3.
			var raw = get_monstertype.Func<long, int>(entity.id);
			if(raw == -1){
				raw = 0;
			}
			return (MonsterType)raw;
		}

		public static void SummonNpc(int typeId, IModelEntity entity, IModelEntity byWhom,
			NpcPropertyUnit[] properties
		)
		{
			ensure_manager();
			// A null byWhom is sent as id -1. SetSummonHost sends a null host the same way.
			var whom_id = byWhom != null ? byWhom.id : -1;
			summon_npc.Action(typeId, entity.id, whom_id, properties);
		}

		public static void SetSummonHost(IModelEntity entity, IModelEntity host)
		{
			ensure_manager();
			set_summon_host.Action(entity.id, host != null ? host.id : -1);
		}

		static void Dispose(long id)
        {
            ensure_manager();
            dispose.Action(id);
        }
        /// <summary>
        /// Skips entities already marked disposed, so this path does not ask Lua to dispose an id
        /// whose entity reports isDisposed.
        /// </summary>
        public static void Dispose(IModelEntity en)
        {
            if (!en.isDisposed)
            {
                Dispose(en.id);
            }
        }
		/// <summary>
		/// Reads a value from Lua's "get" function by numeric key and returns default(T) when the
		/// handle is unbound. The string-key overload below calls the same Lua function.
		/// </summary>
		public static T GetSceneObjectData<T>(long entityId, int id)
        {
             ensure_manager();
            if (get_func == null) return default(T);
            return get_func.Func<long, int, T>(entityId, id);
        }

        /// <summary>
        /// Returns 0 when the Lua getProperty handle is unbound.
        /// </summary>
        public static float GetProperty(long entityId, int propertyId)
        {
             ensure_manager();
            if (get_property == null) return 0;
            return get_property.Func<long, int, float>(entityId, propertyId);
        }

		public static T GetSceneObjectData<T>(long entityId, string key)
        {
             ensure_manager();
            if (get_func == null) return default(T);
            return get_func.Func<long, string, T>(entityId, key);
        }

		public static void TalkNpc(long npcId)
        {
             ensure_manager();
             talk_npc.Action(npcId);
        }

        public static void Collect(long npcId)
        {
             ensure_manager();
            call_collect.Action(npcId);
        }

        public static void PathFinish(long npcId, int pathId)
        {
             ensure_manager();
            call_pathfinish.Action(npcId, pathId);
        }

        public static void PickDrop(long pickerId, long dropId)
        {
            ensure_manager();
            pick_drop.Action(pickerId, dropId);
        }

        public static void SurroundNpc(long npcId, int entityType)
        {
            ensure_manager();
            surround_npc.Action(npcId, entityType);
        }

        public static void SetFocus(long npcId, int entityType)
        {
            ensure_manager();
            set_focus.Action(npcId, entityType);
        }
        public static void SetOpMode(long id, int mode)
        {
            ensure_manager();
            set_opmode.Action(id, mode);
        }
        public static void EnterRegion(long region, string img)
        {
            ensure_manager();
            // Null is normalized to string.Empty, so Lua always receives a string for img.
            img = string.IsNullOrEmpty(img) ? string.Empty : img;
            enter_region.Action(region, img);
        }

        public static void ActivateStation(int stationId)
        {
            ensure_manager();
            activate_station.Action(stationId);
        }

        public static void Rebirth(long npcId)
        {
            ensure_manager();
            rebirth.Action(npcId);
        }

        public static void OpenDropBox(IModelEntity npc)
        {
            ensure_manager();
            open_drop_box.Action(npc.id);
        }
        /// <summary>
        /// The callback is handed to Lua, and Lua decides when and whether to invoke it with the
        /// bool result.
        /// </summary>
        public static void CallNpcFunc(IModelEntity npc, Action<bool> callback)
        {
             ensure_manager();
            call_npc_func.Action(npc.id, callback);
        }

        public static void MakeInteractiveDrop(IModelEntity npc, int lootId)
        {
             ensure_manager();
            make_interactive_drop.Action(npc.id, lootId);
        }

        /// <summary>
        /// Returns 0 when the getThing handle is unbound.
        /// </summary>
        public static float GetThing(string source, int sourceId)
        {
            ensure_manager();
             if (get_thing == null) return 0;
            return get_thing.Func<string, int, float>(source, sourceId);
        }


        public static void SetBatchProperties(long entityId, LuaTable datas)
        {
            ensure_manager();
             // This wrapper and the guarded ones after it do nothing when their Lua function is
             // unbound.
             if (set_batch_property != null){
                 set_batch_property.Action(entityId, datas);
             }
        }

		public static void SaveRecord()
        {
            ensure_manager();
            if (save_record != null)
            {
                save_record.Action();
            }
        }

        public static void ChangeActionMode(long id, ActionMode prev, ActionMode mode)
        {
            ensure_manager();
             if (change_action_mode != null){
                 // The enums are sent as their int values, with the previous mode first.
                 change_action_mode.Action(id, (int)prev, (int)mode);
             }
        }

        public static bool PartOff(long id, string part)
        {
            ensure_manager();
             // Short-circuits to false when partOff is unbound; otherwise it returns Lua's answer.
             return part_off != null && part_off.Func<long, string, bool>(id, part);
        }

        public static void ActivateMission(int missionId)
        {
            ensure_manager();
            if (activate_mission != null){
                activate_mission.Action(missionId);
            }
        }

        public static void RandomTeleport(long npcId, int moduleId)
        {
            ensure_manager();
            if (random_teleport != null){
                random_teleport.Action(npcId, moduleId);
            }
        }

       

        public static bool CheckBetPick(long entityId, long dropId)
        {
            ensure_manager();
            return check_bet_pick != null && check_bet_pick.Func<long, long, bool>(entityId, dropId);
        }

        public static bool CheckModule(int moduleId)
        {
            ensure_manager();
            return check_module != null && check_module.Func<int, bool>(moduleId);
        }

        public static float GetPickRangeAdd(long entityId, int property, float range)
        {
            ensure_manager();
            // Lua computes the extra pick range from the entity, a property id and the base range.
            // Returning 0 when the handle is unbound means a caller that adds the result to a
            // range sees no change.
            if (get_pick_range_add == null) return 0;
            return get_pick_range_add.Func<long, int, float, float>(entityId, property, range);
        }

        public static double GetSystemTime()
        {
            ensure_manager();
            return get_system_time.Func<double>();
        }


        #region DEBUG

        /// <summary>
        /// Handles used only by the DEBUG methods, bound by init_debuger during ensure_manager.
        /// </summary>
        static LuaFunction create_host;
        static LuaFunction create_scene_npc;
        static LuaFunction add_debug_obj;
        public static void CreateHero(int heroId, IModelEntity entity, int level)
        {
            ensure_manager();
            // The entity id goes first, followed by heroId and level, which differs from the
            // parameter order.
            create_host.Action(entity.id, heroId, level);
        }

        public static void CreateSceneNpc(NpcInstance_Dll[] npcs)
        {
            ensure_manager();
            create_scene_npc.Action(npcs);
        }

        /// <summary>
        /// All three AddDebugObject overloads call the same Lua addDebugObject and differ only in
        /// how the id list is represented.
        /// </summary>
        public static void AddDebugObject(string table, string[] idList){
            ensure_manager();
            add_debug_obj.Action(table, idList);
        }

        /// <summary>
        /// Pair(key, info) 或者 List[info]
        /// </summary>
        public static void AddDebugObject(string table, XLua.LuaTable list){
            ensure_manager();
            add_debug_obj.Action(table, list);
        }

        public static void AddDebugObject(string tb, int[] ids)
        {
            ensure_manager();
            add_debug_obj.Action(tb, ids);
        }
        /// <summary>
        /// Called from ensure_manager with the table it has just resolved.
        /// </summary>
        static void init_debuger(XLua.LuaTable lua)
        {
            LuaManager.GetBridge(lua,"createHost", out create_host);
            LuaManager.GetBridge(lua,"addDebugObject", out add_debug_obj );	
            LuaManager.GetBridge(lua, "createSceneNpc", out create_scene_npc);
        }
        #endregion
    }
}
