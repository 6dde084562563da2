/*
 * Queues movement orders for the followed entity (travel to a scene, region, position or entity)
 * in one static FIFO that Lua fills through HostTaskManager. Each HostTask holds a status that
 * Start sets to running and that Accomplish or Abort moves once to complete or failure, firing the
 * stored callback with true or false. Every Goto method builds a task, attaches the Lua callback,
 * enqueues it and then calls StartManual on the followed entity's operation. Peek, Dequeue and
 * Remove are hidden from Lua and give other code access to the head task. ClearTask and Remove
 * abort the tasks they drop, so their callbacks still hear false.
 */
using System;
using System.Collections.Generic;
using game.ai.entity;
using game.lua;
using game.manager;
using game.mono.data.npc;
using game.mono.mono;
using game.scene;
using pure.database.tree;
using pure.lua;
using pure.physic;
using UnityEngine;
using XLua;

namespace game.ai.machine
{
    /// <summary>
    /// 物理行动
    /// </summary>
    public abstract class HostTask
    {
        public static NavCppPath[] runningPath;
        public NavCppPath[] paths;

        /// <summary>
        /// Starts at the enum's default value until Start sets RUNING; Accomplish and Abort only
        /// ever move it to COMPLETE or FAILURE.
        /// </summary>
        private CompStatus _status;
        private Action<bool> _callback;

        public abstract HostTaskType type { get; }

        /// <summary>
        /// HostTask_GoScene overrides this to check the current scene instead of the status.
        /// </summary>
        public virtual bool done => _status == CompStatus.COMPLETE;

        public CompStatus GetStatus()
        {
            return _status;
        }

        /// <summary>
        /// Replaces any earlier callback, even with null, and returns the task so it can be chained
        /// inside an enqueue expression.
        /// </summary>
        public HostTask Callback(Action<bool> cb)
        {
            _callback = cb;
            return this;
        }

        /// <summary>
        /// A null Lua function leaves the existing callback untouched, unlike the Action overload.
        /// </summary>
        public HostTask Callback(LuaFunction cb)
        {
            if (cb != null) _callback = cb.Cast<Action<bool>>();
            return this;
        }

        public void Accomplish()
        {
            // Once a task is terminal, a second Accomplish or Abort neither changes the status nor
            // fires the callback again.
            if (_status == CompStatus.COMPLETE || _status == CompStatus.FAILURE) return;
            _status = CompStatus.COMPLETE;
            _callback?.Invoke(true);
        }

        public void Abort()
        {
            if (_status == CompStatus.COMPLETE || _status == CompStatus.FAILURE) return;
            _status = CompStatus.FAILURE;
            _callback?.Invoke(false);
        }

        public void Start()
        {
            // Unlike Accomplish and Abort this has no guard, so calling it on a finished task
            // makes it finishable again.
            _status = CompStatus.RUNING;
        }
    }

    /// <summary>
    /// 前往实体
    /// </summary>
    public class HostTask_GoEntity : HostTask
    {
        public enum IDType
        {
            Instance,
            TypeNpc
        }

        public IDType idType;

        /// <summary>
        /// Holds an instance id or an NPC type id depending on idType; TryGetTarget narrows it to
        /// int for the type lookup.
        /// </summary>
        public long entityId;

        /// <summary>
        /// 上一帧确切的目标位置 
        /// </summary>
        public Vector3 position;

        public override HostTaskType type => HostTaskType.GotoEntity;

        public bool TryGetTarget(out IModelEntity entity)
        {
            // The target is resolved anew on every call rather than cached, so the result follows
            // whatever EntityManager holds at that moment.
            return idType == IDType.TypeNpc
                ? EntityManager.TryFindNpcByTypeId((int)entityId, out entity)
                : EntityManager.TryFind(entityId, out entity);
        }
    }

    public class HostTask_GoPosition : HostTask
    {
        public Vector3 position;

        public override HostTaskType type => HostTaskType.GotoLocation;
    }

    public class HostTask_GoRegion : HostTask
    {
        public long regionId;

        public override HostTaskType type => HostTaskType.GotoRegion;

        /// <summary>
        /// 区域的中心
        /// </summary>
        public bool GetPosition(out Vector3 v)
        {
            // Zero is written first so callers see Vector3.zero when the region lookup fails.
            v = Vector3.zero;
            if (!Region_Dll.TryGetRegionOut(regionId, out var region)) return false;
            v = region.GetCenter();
            return true;
        }
    }

    public class HostTask_GoScene : HostTask
    {
        public HostTask_GoScene(int d, int[] ps)
        {
            dst = d;
            path = ps;
        }

        /// <summary>
        /// 终点
        /// </summary>
        public int dst { get; }

        /// <summary>
        /// 路径
        /// </summary>
        public int[] path { get; }

        public override HostTaskType type => HostTaskType.GotoScene;

        /// <summary>
        /// The scene after the current one in path, or -1 when the current scene is the last entry;
        /// e.g. path [3,5,7]: in scene 5 it gives 7, in scene 7 it gives -1, and in scene 9 (not in
        /// path) get_index gives -1 so it gives 3.
        /// </summary>
        public int next
        {
            get
            {
                var i = get_index() + 1;
                if (i < 0 || i >= path.Length) return -1;
                return path[i];
            }
        }

        /// <summary>
        /// Ignores the stored status entirely: true as soon as the current scene is dst, whether or
        /// not Accomplish was called.
        /// </summary>
        public override bool done => SceneManager.currentSceneId == dst;

        /// <summary>
        /// Linear search; if a scene id appears twice, the first position wins.
        /// </summary>
        int get_index()
        {
            for (var i = 0; i < path.Length; i++)
                if (SceneManager.currentSceneId == path[i])
                    return i;

            return -1;
        }

        /// <summary>
        /// 判定
        /// </summary>
        public bool Arrived()
        {
            return SceneManager.currentSceneId == dst;
        }
    }

    /// <summary>
    /// 行动管理器
    /// </summary>
    [LuaNameSpace]
    [LuaCallCSharp]
    public static class HostTaskManager
    {
        /// <summary>
        /// One FIFO shared by every caller; its head is the task that Peek and Dequeue expose.
        /// </summary>
        static readonly Queue<HostTask> queue = new();

        /// <summary>
        /// 获取运行队列
        /// </summary>
        public static Queue<HostTask> GetQueue()
        {
            // Returns the queue object itself, so changes made through it affect the manager
            // directly.
            return queue;
        }

        /// <summary>
        /// 清除所有行动
        /// </summary>
        [LuaNameSpace]
        public static void ClearTask()
        {
            // Each task is aborted as it leaves, so pending callbacks receive false in queue
            // order.
            while (queue.Count > 0)
            {
                var task = queue.Dequeue();
                task.Abort();
            }

            queue.Clear();
        }

        /// <summary>
        /// 尝试转为手动任务
        /// </summary>
        static void make_manual_opt()
        {
            // Does nothing when the follow target is missing or not an IModelEntity.
            if (SceneCenter.followTarget is not IModelEntity entity) return;
            entity.operation.StartManual();
        }

        [LuaNameSpace]
        public static void MarkManual()
        {
            make_manual_opt();
        }

        /// <summary>
        /// 前往场景
        /// </summary>
        [LuaNameSpace]
        public static void GotoScene(int sceneId, int[] path, LuaFunction cb = null)
        {
            queue.Enqueue(new HostTask_GoScene(sceneId, path).Callback(cb));
            make_manual_opt();
        }

        /// <summary>
        /// 前往区域
        /// </summary>
        [LuaNameSpace]
        public static void GotoRegion(long regionId, LuaFunction cb = null)
        {
            queue.Enqueue(new HostTask_GoRegion { regionId = regionId }.Callback(cb));
            make_manual_opt();
        }

        /// <summary>
        /// 前往区域随机点
        /// </summary>
        [LuaNameSpace]
        public static void GotoRandomRegion(long regionId, LuaFunction cb = null)
        {
            // An unknown region reports false through the callback at once and nothing is
            // enqueued.
            if (!Region_Dll.TryGetRegionOut(regionId, out var region))
            {
                cb?.Action(false);
                return;
            }

            // The random point is picked once, at enqueue time, and stored as a plain position
            // task, so the task no longer refers to the region.
            var v = region.area.GetRandomPosition();
            queue.Enqueue(new HostTask_GoPosition { position = v }.Callback(cb));
            make_manual_opt();
        }

        /// <summary>
        /// Reports failure to Lua without touching the queue.
        /// </summary>
        private static void abort(LuaFunction cb)
        {
            if (cb == null) return;
            cb.Action(false);
        }

        /// <summary>
        /// 前往功能站
        /// </summary>
        [LuaNameSpace]
        public static void GotoStation(int stationId, LuaFunction cb = null)
        {
            var st = StationManager.GetStation(stationId);
            // A missing station or a station without an entity fails through the callback and
            // enqueues nothing.
            if (!st)
            {
                abort(cb);
                return;
            }

            var entity = st.entity;
            if (entity == null)
            {
                abort(cb);
                return;
            }

            // idType is left at its default, the first enum member Instance, so entity.id is
            // looked up as an instance id.
            var task = new HostTask_GoEntity
            {
                entityId = entity.id
            };
            task.Callback(cb);
            queue.Enqueue(task);
            make_manual_opt();
        }

        /// <summary>
        /// 前往实体-type
        /// </summary>
        [LuaNameSpace]
        public static void GotoEntity(int typeNpcId, LuaFunction cb = null)
        {
            queue.Enqueue(new HostTask_GoEntity { entityId = typeNpcId, idType = HostTask_GoEntity.IDType.TypeNpc }
                .Callback(cb));
            make_manual_opt();
        }

        /// <summary>
        /// 前往实体-inst
        /// </summary>
        [LuaNameSpace]
        public static void GotoEntityInstance(long entityId, LuaFunction cb = null)
        {
            queue.Enqueue(new HostTask_GoEntity
                { idType = HostTask_GoEntity.IDType.Instance, entityId = entityId }.Callback(cb));
            make_manual_opt();
        }

        /// <summary>
        /// 前往任意怪物
        /// </summary>
        [LuaNameSpace]
        public static void GotoAnyMonster(LuaFunction cb = null)
        {
            // Without a follow target this returns without enqueuing and without invoking the
            // callback.
            if (SceneCenter.followTarget is not IModelEntity host) return;
            IModelEntity target = null;
            var t_dist = float.MaxValue;
            foreach (var inst in EntityManager.everyOne)
            {
                if (inst is not IModelEntity md) continue;
                if (inst.willDispose || inst.isDisposed) continue;
                // Candidates must be live, carry the Npc flag and be enemies of the host.
                if ((md.entityType & EntityType.Npc) == 0) continue;
                if (host.GetRelationTo(md) != Relation.Enemy) continue;
                var dist = host.DistanceTo(md);
                // Keeps the nearest candidate; the null check makes the first candidate win even
                // if its distance equals float.MaxValue.
                if (target == null || dist < t_dist)
                {
                    target = md;
                    t_dist = dist;
                }
            }

            if (target == null)
            {
                // With no enemy found the callback is invoked with no argument and nothing is
                // enqueued.
                cb?.Action();
                return;
            }

            queue.Enqueue(new HostTask_GoEntity
                { idType = HostTask_GoEntity.IDType.Instance, entityId = target.id }.Callback(cb));
            make_manual_opt();
        }

        /// <summary>
        /// 前往指定NPC区域
        /// </summary>
        [LuaNameSpace]
        public static void GotoNpcRegion(int regionGuid, LuaFunction cb = null)
        {
            if (!NpcRegion_Dll.TryGetRegionOut(regionGuid, out var region))
            {
                abort(cb);
                return;
            }

            // The region's transform position is copied now, so later movement of the region does
            // not change the task.
            queue.Enqueue(new HostTask_GoPosition { position = region.transform.position }.Callback(cb));
            make_manual_opt();
        }

        /// <summary>
        /// 前往指定分组
        /// </summary>
        [LuaNameSpace]
        public static void GotoGroup(string group, LuaFunction cb = null)
        {
            if (!NpcGroup_Dll.TryGet(group, out var g))
            {
                abort(cb);
                return;
            }

            queue.Enqueue(new HostTask_GoPosition { position = g.location }.Callback(cb));
            make_manual_opt();
        }

        /// <summary>
        /// 前往指定地点
        /// </summary>
        [LuaNameSpace]
        public static void GotoPosition(Vector3 v, LuaFunction cb = null)
        {
            queue.Enqueue(new HostTask_GoPosition { position = v }.Callback(cb));
            make_manual_opt();
        }

        /// <summary>
        /// 获取目标
        /// </summary>
        [BlackList]
        public static HostTask Peek()
        {
            // Returns null on an empty queue instead of letting Queue.Peek throw.
            if (queue.Count <= 0) return null;
            return queue.Peek();
        }

        /// <summary>
        /// 获取指定类别任务
        /// </summary>
        [BlackList]
        public static T Peek<T>() where T : HostTask
        {
            // Null both when the queue is empty and when the head is of another type; tasks behind
            // the head are not searched.
            return Peek() as T;
        }

        /// <summary>
        /// 取出目标
        /// </summary>
        [BlackList]
        public static HostTask Dequeue()
        {
            if (queue.Count <= 0) return null;
            return queue.Dequeue();
        }

        /// <summary>
        /// 移除指定
        /// </summary>
        [BlackList]
        public static void Remove(HostTask task)
        {
            // Tasks not in the queue are ignored; otherwise every task ahead of it is aborted and
            // dropped too, e.g. queue [A,B,C] with Remove(B) aborts A then B and leaves C.
            if (!queue.Contains(task)) return;
            while (queue.Count > 0)
            {
                var t = queue.Dequeue();
                t.Abort();
                if (t == task) break;
            }
        }

        [BlackList]
        public static bool IsEmpty()
        {
            return queue.Count == 0;
        }

        /// <summary>
        /// LUA 锁定NPC
        /// </summary>
        [LuaNameSpace]
        public static bool LockNpc(int npc)
        {
            // Sets the host's HostFocus target; false when there is no host or no NPC of that type
            // id.
            if (SceneCenter.followTarget is not IModelEntity host) return false;
            if (!EntityManager.TryFindNpcByTypeId(npc, out var target)) return false;
            host.targets.Set(TargetType.HostFocus, target);
            return true;
        }

        /// <summary>
        /// LUA 锁定NPC-inst
        /// </summary>
        [LuaNameSpace]
        public static bool LockNpcInstance(long npc)
        {
            if (SceneCenter.followTarget is not IModelEntity host) return false;
            if (!EntityManager.TryFind(npc, out var target)) return false;
            host.targets.Set(TargetType.HostFocus, target);
            return true;
        }
    }
}
