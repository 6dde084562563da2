/*
 * Exposes NPC function stations and world boss scene acts to Lua. StationManager keeps the live
 * stations added and removed through Add and Remove, plus a set of station ids registered from
 * Lua; only stations with a registered id count for GetNearestPoint. Lookups scan the live set by
 * id. UseStation reports false to the Lua callback when the entity or station is missing, while
 * EnterStation waits for the station to appear. The world boss creator and remover run a
 * SceneActRunner_Normal tree from the main-thread ticker and unregister once it is done.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;
using game.ai.entity;
using game.ai.scenetree;
using game.manager;
using game.mediator;
using game.mono.data;
using game.mono.data.npc;
using pure.ticker;
using pure.utils.debug;
using pure.lua;
using pure.utils.task;

namespace game.lua
{
    [LuaCallCSharp]
    public static class StationManager
    {
        private static readonly HashSet<NpcFuncStation_Dll> stationList = new ();
        private static readonly HashSet<int> stationRecord = new ();

        [BlackList]
        public static bool HasStationRecord(int stationId)
        {
            return stationRecord.Contains(stationId);
        }

        [LuaNameSpace]
        public static void Register(int stationId)
        {
            stationRecord.Add(stationId);
        }

        /// <summary>
        /// Returns the condition; when it is false, calls the callback with false if a callback was
        /// given.
        /// </summary>
        private static bool assert(bool condition, LuaFunction call)
        {
            if (condition)
            {
                return true;
            }

            if (call != null)
            {
                call.Action(false);
            }

            return false;
        }

        [LuaNameSpace]
        public static void UseStation(long entityId, int stationId, LuaFunction callBack)
        {
            IModelEntity entity = EntityManager.Find<IModelEntity>(entityId);

            if (assert(null != entity, callBack))
            {
                NpcFuncStation_Dll station = GetStation(stationId);

                // GetStation logs an error when the id is missing, and then the station's bool
                // conversion sends false to the callback.
                if (assert(station, callBack))
                {
                    station.pass(entity, callBack);
                }
            }
        }

        [LuaNameSpace]
        public static void EnterStation(long entityId, int stationId, LuaFunction callBack)
        {
            IModelEntity entity = EntityManager.Find<IModelEntity>(entityId);

            if (assert(entity != null, callBack))
            {
                // Unlike UseStation, a missing station is not a failure here: the coroutine waits
                // for it.
                CoroutineTask.StartCoroutine(enter_station(entity, stationId, callBack));
            }
        }

        private static IEnumerator enter_station(IModelEntity entiiy, int stationId, LuaFunction call)
        {
            NpcFuncStation_Dll station;
            // Checks once per frame with find, which logs nothing, until a station with this id is
            // added. There is no time limit, so the callback is not called until then.
            while (true)
            {
                station = find(stationId);

                if (station)
                {
                    break;
                }

                yield return null;
            }

            station.enter(entiiy, call);
        }

        [LuaNameSpace]
        public static Vector3 GetRandomPosition(int stationId)
        {
            NpcFuncStation_Dll station = GetStation(stationId);

            if (station)
            {
                return station.random_position();
            }

            // Returns zero for a missing station, after GetStation has logged the error.
            return Vector3.zero;
        }

        [LuaNameSpace]
        public static bool GetNearestPoint(long entityId, out Vector3 pos)
        {
            pos = Vector3.zero;
            IModelEntity entity = EntityManager.Find<IModelEntity>(entityId);

            if (entity == null)
            {
                return false;
            }

            Vector3 p = entity.position;
            bool ok = false;
            // Squared distances are enough for the comparison. Each recorded live station offers
            // one random point, so the chosen point can change between calls. Example: with the
            // entity at the origin, candidates (3,0,4) and (1,0,1) give 25 and 2, so pos becomes
            // (1,0,1).
            float minDitance = float.PositiveInfinity;

            foreach (NpcFuncStation_Dll station in stationList)
            {
                if (HasStationRecord(station.stationId))
                {
                    ok = true;
                    Vector3 random = station.random_position();
                    Vector3 dir = random - p;
                    float dis = dir.sqrMagnitude;

                    if (dis < minDitance)
                    {
                        minDitance = dis;
                        pos = random;
                    }
                }
            }

            // False when the entity is missing or no live station has a registered id; pos then
            // stays zero.
            return ok;
        }

        private static NpcFuncStation_Dll find(int id)
        {
            // If several live stations share an id, the one returned depends on the HashSet's
            // iteration order.
            foreach (NpcFuncStation_Dll station in stationList)
            {
                if (station.stationId == id)
                {
                    return station;
                }
            }

            return null;
        }

        [LuaNameSpace]
        public static NpcFuncStation_Dll GetStation(int id)
        {
            NpcFuncStation_Dll t = find(id);

            if (t)
            {
                return t;
            }

            GlobalLogger.Error($"no station found at {id}");
            return null;
        }

        internal static void Remove(NpcFuncStation_Dll station)
        {
            stationList.Remove(station);
        }

        internal static void Add(NpcFuncStation_Dll station)
        {
            stationList.Add(station);
        }
    }

    /// <summary>
    /// Starts a world boss for one npc id and ticks its scene act tree on EntityManager.mainThread.
    /// bossMap is keyed by npc id, so TryGet and WorldBossRemover_Template can find a creator.
    /// </summary>
    [LuaNameSpace] [LuaCallCSharp]
    public class WorldBossCreator_Template : ITicker
    {
        private static readonly Dictionary<int, WorldBossCreator_Template> bossMap = new();
        private readonly int _npcId;
        private SceneActRunner_Normal _tree;
        private NpcInstance_Dll _instance;
        private mono.mono.WorldBossArea_Dll _area;
        public int npcId => _npcId;

        public static bool TryGet(int npcId, out WorldBossCreator_Template t)
        {
            return bossMap.TryGetValue(npcId, out t);
        }

        public WorldBossCreator_Template(int npcId)
        {
            this._npcId = npcId;
        }

        /// <summary>
        /// Returns -1 when bossMap already has this npc id, or when the npc instance or the boss
        /// area can't be found (both of those are logged). Otherwise returns the instance's id.
        /// </summary>
        public long Start()
        {
            if (bossMap.ContainsKey(_npcId))
            {
                return -1;
            }

            if (!NpcInstance_Dll.TryGet(_npcId, out _instance))
            {
                GlobalLogger.Error($"no template npcinstance found for boss {_npcId}");
                return -1;
            }

            if (!mono.mono.WorldBossArea_Dll.TryGetArea(_npcId, out _area))
            {
                GlobalLogger.Error($"no area found for boss {_npcId}");
                return -1;
            }

            do_start();
            return _instance.id;
        }

        /// <summary>
        /// Takes the creator off the main-thread ticker and exits its tree if one is running.
        /// </summary>
        public void Abort()
        {
            EntityManager.mainThread.Remove(this);

            if (_tree != null)
            {
                _tree.Exit();
            }
        }

        private void do_start()
        {
        }

        /// <summary>
        /// Once the tree reports Done, or if no tree was set, the same tick unregisters the creator
        /// and removes its bossMap entry.
        /// </summary>
        void ITicker.Tick(double now)
        {
            if (_tree != null)
            {
                _tree.Tick(now);
                if (_tree.Done)
                {
                    _tree = null;
                }
            }

            if (_tree == null)
            {
                EntityManager.mainThread.Remove(this);
                bossMap.Remove(_npcId);
            }
        }
    }

    public class WorldBossRemover_Template : ITicker
    {
        private readonly int _npcId;
        private SceneActRunner_Normal _tree;

        public WorldBossRemover_Template(int npcId)
        {
            this._npcId = npcId;
        }

        /// <summary>
        /// First stops any creator for the same npc. For an entity whose data is Aux_Npc, it
        /// records whether the entity was already inactive or dead, then forces it to InActivate. A
        /// living entity with a BecomeInVisible action plays that action's tree from the ticker. An
        /// entity that was dead, or has no such action, is hidden directly.
        /// </summary>
        public void Execute()
        {
            if (WorldBossCreator_Template.TryGet(_npcId, out WorldBossCreator_Template creator))
            {
                creator.Abort();
            }

            if (!NpcInstance_Dll.TryGet(_npcId, out NpcInstance_Dll instance))
            {
                return;
            }

            IModelEntity entity = instance.entity;

            if (entity != null && (entity.data as Aux_Npc) != null)
            {
                // Computed before mode is overwritten on the next line.
                bool dead = entity.mode == ActionMode.InActivate || entity.mode == ActionMode.Dead;
                entity.mode = ActionMode.InActivate;

                if (!dead && entity.actionCollection.TryGet(ActionType.BecomeInVisible, ActionPhase.Normal, out var src))
                {
                    SceneActRoot root1 = src.root;

                    // When the action has no root tree, nothing hides the entity; only
                    // the else branch sets visible false.
                    if (root1 != null)
                    {
                        _tree = new SceneActRunner_Normal(root1);
                        _tree.SetEntity(entity);
                        _tree.Enter();
                        // Registers for ticks only when a tree is running; Tick removes the
                        // registration when the tree finishes.
                        EntityManager.mainThread.Add(this);
                        return;
                    }
                }
                else
                {
                    entity.visible = false;
                }
            }
        }

        /// <summary>
        /// Ticks the invisibility tree until it is Done, then unregisters itself.
        /// </summary>
        void ITicker.Tick(double now)
        {
            if (_tree != null)
            {
                _tree.Tick(now);
                if (_tree.Done)
                {
                    _tree = null;
                }
            }

            if (_tree == null)
            {
                EntityManager.mainThread.Remove(this);
            }
        }
    }
}
