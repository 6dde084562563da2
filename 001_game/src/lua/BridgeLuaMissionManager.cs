/*
 * Connects the mission and plot logic in Lua with the C# scene in both directions. Lua calls the
 * LuaNameSpace methods to play plots and episodes, open the mission description panel, change the
 * time scale, test region membership and raise a change event. C# calls the BlackList methods to
 * query and drive the Lua "mission_center" table. ensure_manager binds that table and its function
 * handles lazily, and every Lua reload disposes them. C# code subscribes through AddListener and
 * is notified whenever Lua calls InvokeChange.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;
using game.ai.entity;
using pure;
using game.manager;
using game.ai;
using pure.lua;
using game.mono.mono;
using pure.utils.events;
using pure.utils.debug;
using game.mediator;
using game.mono.data;

namespace game.lua
{
    //***** 给lua层调用的方法
    [LuaNameSpace]
    [LuaCallCSharp]
    public static class BridgeLuaMissionManager
    {
        /// <summary>
        /// Shared by InvokeChange and the listener methods. It is not cleared by on_lua_clean_up,
        /// so listeners survive a Lua reload.
        /// </summary>
        static SimpleEvent changeEvent = new SimpleEvent();
        /// <summary>
        /// True only when the follow target is an IModelEntity that has a runtime controller.
        /// </summary>
        static bool isReady => (SceneCenter.followTarget as IModelEntity)?.runtimeController != null;
        static BridgeLuaMissionManager()
        {
            LuaManager.onPreReload -= on_lua_clean_up;
            LuaManager.onPreReload += on_lua_clean_up;
        }

        /// <summary>
        /// Disposes the Lua table and clears the reference, so ensure_manager rebinds on the next
        /// call.
        /// </summary>
        static void on_lua_clean_up()
        {
            s_bridge?.Dispose();
            s_bridge = null;
        }

        [LuaNameSpace]
        public static void PauseTicker()
        {
            global::pure.ticker.GameTicker.Pause();
        }

        [LuaNameSpace]
        public static bool PlayPlot(int id, ILuaActionCallBack func)
        {
            if (!Plot_Dll.TryGet(id, out var plot))
            {
                GlobalLogger.Warn("no plot found at " + id);
                return false;
            }

            IModelEntity host = SceneCenter.followTarget as IModelEntity;
            // Plots run only through the followed entity, and only once it has a runtime
            // controller.
            if (host == null || host.runtimeController == null) return false;
            // Reuses the entity's PlotCollection or attaches a new one. A true result means the
            // plot was queued with its callback, not that it has played.
            var attach = host.GetAttach<PlotCollection>() ?? host.Attach(new PlotCollection());
            attach.Enqueu(plot, func);
            return true;
        }

        [LuaNameSpace]
        public static bool StopPlot(int id)
        {
            return Plot_Dll.QuickComplete(id);
        }

        [LuaNameSpace]
        public static bool ProcessPlot(int id)
        {
            return Plot_Dll.ProcessNext(id);
        }

        [LuaNameSpace]
        public static bool PlayEpisode(IEpisode src)
        {
            new Runner_Episode(src).Start();
            return true;
        }

        [LuaNameSpace]
        public static bool PrintDesc(string message)
        {
            if (!isReady) return false;
            PanelManager.Open("MissionDescPanel_Scene", message);
            return true;
        }

        [LuaNameSpace]
        public static void InvokeChange()
        {
            changeEvent.Invoke();
        }

        [BlackList]
        public static void AddListener(Action listener)
        {
            changeEvent.AddListener(listener);
        }

        [BlackList]
        public static void RemoveListener(Action listener)
        {
            changeEvent.RemoveListener(listener);
        }

        [LuaNameSpace]
        public static void SetTimeScale(float scale, float duration)
        {
            var runner = new Runner_TimeScale(scale, duration);
            runner.Start();
        }

        [LuaNameSpace]
        public static bool InRegion(long id, long regionId)
        {
            IModelEntity en = EntityManager.Find<IModelEntity>(id);
            if (en == null) return false;
            // Returns false when the entity is unknown, the region id is not found or the region
            // has no area; otherwise the area's range test decides.
            return Region_Dll.TryGetRegionOut(regionId, out var region) && region.area && region.area.InRange(en);
        }

        [LuaNameSpace]
        public static void CallRandomEventGroup()
        {
            RandomEventGroup_Dll.Execute();
        }


        /***** 向lua层注册的方法 =========  */
        static LuaTable s_bridge;

        static LuaFunction has_mission;
        static LuaFunction entity_has_mission;
        static LuaFunction test_mission;
        static LuaFunction print_mission;
        static LuaFunction quick_mission;
        static LuaFunction get_mission_list;
        static void ensure_manager()
        {
            if(!s_bridge)
            {
                if (!LuaManager.TryGet("mission_center", out s_bridge))
                {
                    throw new Exception("mission_center.lua lost");
                }
                LuaManager.GetBridge(s_bridge, "hasMission", out has_mission);
                LuaManager.GetBridge(s_bridge, "entityHasMission", out entity_has_mission);
                LuaManager.GetBridge(s_bridge, "testMission", out test_mission);
                LuaManager.GetBridge(s_bridge, "printMission", out print_mission);
                LuaManager.GetBridge(s_bridge, "quick", out quick_mission);
                LuaManager.GetBridge(s_bridge, "getMissionList", out get_mission_list);
            }
        }

        [BlackList]
        public static bool HasMission(int missionTypeId, int missionStatus)
        {
            ensure_manager();
            // HasMission and EntityHasMission return false when their Lua function is unbound.
            return has_mission != null && has_mission.Func<int, int, bool>(missionTypeId, missionStatus);
        }

        [BlackList]
        public static bool EntityHasMission(long entityId, int missionTypeId)
        {
            ensure_manager();
            return entity_has_mission != null && entity_has_mission.Func<long, int, bool>(entityId, missionTypeId);
        }
        [BlackList]
        public static void TestMission(int missionTypeId)
        {
            // Outside play mode, this method, PrintMission, Quick and GetMissionList do nothing,
            // so edit-time callers never trigger a Lua lookup.
            if (Application.isPlaying){
                ensure_manager();
                test_mission.Action(missionTypeId);
            }
        }

        [BlackList]
        public static void PrintMission(int missionId)
        {
            if (Application.isPlaying){
                ensure_manager();
                print_mission.Action(missionId);
            }
        }

        [BlackList]
        public static void Quick(int missionId)
        {
            if (Application.isPlaying){
                ensure_manager();
                quick_mission.Action(missionId);
            }
        }

        [BlackList]
        public static void GetMissionList(ICollection<int> ids, MissionStatus status)
        {
            if (Application.isPlaying)
            {
                ensure_manager();
                // The status is sent as its int value, and Lua returns a 1-based array of mission
                // ids.
                var list = get_mission_list.Func<int, LuaTable>((int)status);
                // ids is cleared only in play mode; outside play mode the caller's collection is
                // left untouched.
                ids.Clear();
                // If Lua returns {7, 12}, Length is 2 and ids ends up holding 7 and 12 in that
                // order.
                for (int i = 1; i <= list.Length; i++)
                {
                    ids.Add(list.Get<int, int>(i));
                }
            }
        }
    }
}
