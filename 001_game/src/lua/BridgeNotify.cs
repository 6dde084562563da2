/*
 * Pushes client-side events into the Lua table "bridge_notify": transforms, animator actions,
 * terrain layers, operations, tasks, the start signal, entity clicks and missing entities. Each
 * call binds the table lazily and throws if it is not registered. When a notify function is
 * unbound, the call logs an error, except on the missing-entity path, which stays silent.
 * ReportMissingEntity collects missing entity ids, and ReportMissing sends them at most once per
 * second of unscaled time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using game.ai;
using game.ai.client;
using game.ai.entity;
using UnityEngine;
using XLua;
using  pure;
using pure.lua;
using pure.utils.debug;

namespace game.lua
{
	public static class BridgeNotify
	{
		static LuaFunction notify_transform;
        static LuaFunction notify_terrainlayer;
		static LuaFunction notify_animator;
        static LuaFunction notify_task;
        static LuaFunction notify_operation;
        static LuaFunction notify_start;
        static LuaFunction notify_clickentity;
        
        static LuaFunction notify_missing;
        static LuaTable s_bridge;
		static BridgeNotify(){
			LuaManager.onPreReload -= on_lua_clean;
			LuaManager.onPreReload += on_lua_clean;
		}
		/// <summary>
		/// Disposes and clears the table so that the handles are rebound after a Lua reload.
		/// </summary>
		static void on_lua_clean(){
            s_bridge?.Dispose();
			s_bridge = null;
		}

        

		static void ensure_manager()
		{
			if (!s_bridge)
			{
			   if(!LuaManager.TryGet("bridge_notify", out s_bridge)){
					throw new Exception("[bridge_notify.lua] lost");
			   }	
               LuaManager.GetBridge(s_bridge, "notify_transform", out notify_transform);
			   LuaManager.GetBridge(s_bridge, "notify_animator", out notify_animator);
               LuaManager.GetBridge(s_bridge, "notify_operation", out notify_operation);
               LuaManager.GetBridge(s_bridge, "notify_task", out notify_task);
               LuaManager.GetBridge(s_bridge, "notify_start", out notify_start);
               LuaManager.GetBridge(s_bridge, "notify_clickentity", out notify_clickentity);
               LuaManager.GetBridge(s_bridge, "notify_terrainlayer", out notify_terrainlayer);
               LuaManager.GetBridge(s_bridge, "notify_missing", out notify_missing);
			}
		}
		public static void NotifyOperation(List<OperationVO> list, bool send)
		{
            ensure_manager();
            if (notify_operation != null)  notify_operation.Action(list, send);
            else Debug.LogError("notify_operation is nil");
		}
        public static void NotifyTransform(long id, int source, Vector3 pos, float orient, long frame, int mode = 0)
		{
			ensure_manager();
            // Lua receives the payload before the ids: position, orientation and frame, then id,
            // source and mode.
            if (notify_transform != null)  notify_transform.Action(pos, orient, frame, id, source, mode);
            else Debug.LogError("notify_transform is nil");
		}
		public static void NotifyAnmiator(long id, int source, Action_Animation vo, long frame)
		{
			ensure_manager();
			// The frame is written into vo before it is sent, so the caller's object is changed.
			vo.frame = frame;
            if (notify_animator != null)  notify_animator.Action(vo, id, source);
            else Debug.LogError("notify_animator is nil");
		}
        public static void NotifyTerrainLayer(long id, int source, int ly)
        {
            ensure_manager();
            if (notify_terrainlayer != null)  notify_terrainlayer.Action(ly, id, source);
            else Debug.LogError("notify_terrainlayer is nil");
        }

        public static void NotifyTask(int task)
        {
            ensure_manager();
            if (notify_task != null)  notify_task.Action(task);
            else Debug.LogError("notify_task is nil");
        }

        public static void NotifyStart()
        {
            ensure_manager();
            if (notify_start != null) notify_start.Action();
            else Debug.LogError("notify_start is nil");
        }

        public static void NotifyClickEntity(long[] ids, Vector2 pos)
        {
            ensure_manager();
            if(notify_clickentity == null){
                Debug.LogError("notify_click_entity is nil");
                return;
            }
            notify_clickentity.Action(ids, pos);
        }

        public static void NotifyMissingEntities(long[] ids)
        {
            ensure_manager();
            // Sends the ids immediately, without the one-second limit that ReportMissing applies.
            if(notify_missing) notify_missing.Action(ids);
        }

        /// <summary>
        /// The earliest unscaled time at which ReportMissing may send again.
        /// </summary>
        static float s_missing_time;
        /// <summary>
        /// Pending missing ids. The set merges repeated reports of the same id into one entry.
        /// </summary>
        static readonly HashSet<long> s_missing_ids = new HashSet<long>();
        public static void ReportMissing() {
            var time = Time.unscaledTime;
            // A send at t=10.0 moves the next allowed time to 11.0, so a call at 10.5 returns
            // early and its ids wait. The window also advances when no ids are pending.
            if (time < s_missing_time) return;
            s_missing_time = time + 1;
            if(s_missing_ids.Count != 0)
            {
                // The set is copied and cleared before Lua runs, so each pending id is sent once.
                var arr = s_missing_ids.ToArray();
                s_missing_ids.Clear();
                ensure_manager();
                if (notify_missing) notify_missing.Action(arr);
            }
        }

        /// <summary>
        /// Only records the id and logs a warning; sending waits for ReportMissing.
        /// </summary>
        public static void ReportMissingEntity(long id)
        {
            GlobalLogger.Warn($"Entity {id} lost");
            s_missing_ids.Add(id);
        }
	}
}
