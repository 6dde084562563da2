/*
 * Keeps map guidance markers for the followed entity. Each PathGuide subtype resolves a target (an
 * NPC, an NPC group, a region, the nearest teleporter toward a scene, a station or an NPC region)
 * and reports a position for a GuideType, clearing its own active flag once the host has arrived.
 * Resolution happens in try_start, which waits until the current scene matches the guide's sceneId
 * (-1 matches any), caches the result, and is retried from TryGetPosition and, in most subtypes,
 * from OnEnterScene. PathGuideManager keeps the guides in a list keyed by guid: adding one
 * replaces guides with the same guid and deactivates all others, and TryFindLocation returns the
 * first active guide that yields a position.
 */
using System.Collections.Generic;
using game.ai.entity;
using game.lua;
using game.manager;
using game.mono.data.npc;
using game.mono.mono;
using game.mono.range;
using game.physic;
using game.scene;
using game.ui;
using pure.lua;
using UnityEngine;
using XLua;

namespace game.ai.machine
{
    public abstract class PathGuide
    {
        protected PathGuide(long id, int sc)
        {
            guid = id;
            sceneId = sc;
        }

        /// <summary>
        /// 指引id
        /// </summary>
        public long guid { get; }

        /// <summary>
        /// 场景id
        /// </summary>
        public int sceneId { get; }

        /// <summary>
        /// 当前场景是否满足要求
        /// </summary>
        protected bool isSceneValid => sceneId == -1 || sceneId == SceneManager.currentSceneId;

        /// <summary>
        /// 更新坐标
        /// </summary>
        public abstract bool TryGetPosition(GuideType type, out Vector3 position);

        /// <summary>
        /// 是否激活
        /// </summary>
        public bool active;

        public abstract void OnEnterScene();
    }

    public class PathGuide_GoEntity : PathGuide
    {
        private IModelEntity _target;

        private bool _started;
        private MapGuideRange_Dll _guideRange;

        /// <summary>
        /// Tries to resolve at once; if this is not the guide's scene, resolution is retried from
        /// TryGetPosition or OnEnterScene.
        /// </summary>
        public PathGuide_GoEntity(long id, int sc, int npc) : base(id, sc)
        {
            npcId = npc;
            try_start();
        }

        public int npcId { get; }

        public IModelEntity target => _target;

        private bool try_start()
        {
            // Once started the cached target is kept; the scene is not rechecked afterwards.
            if (_started) return true;
            if (!isSceneValid) return false;

            // The location output is discarded; only the entity is kept.
            if (!EntityManager.TryGetNpcLocation(npcId, out _, out _target)) return false;

            // The guide range is optional; without it a fixed 3-unit distance decides arrival.
            _guideRange = _target.GetComponentInChildren<MapGuideRange_Dll>();

            _started = true;
            return true;
        }

        public override bool TryGetPosition(GuideType type, out Vector3 position)
        {
            position = Vector3.zero;
            var host = SceneCenter.followTarget;
            if (host == null || !try_start()) return false;

            // The NPC's position is read on every call, so the marker follows a moving NPC.
            var target = _target.position;

            // Arrived deactivates the guide for good, while a false ShowGuide only hides the
            // marker for this call and keeps it active.
            if (_guideRange && _guideRange.Arrived(host.position, target, type))
            {
                active = false;
                return false;
            }

            if (_guideRange && !_guideRange.ShowGuide(host.position, target, type)) return false;

            // Fallback arrival test: host at (0,0,0) and target at (2,0,2) are about 2.83 apart,
            // under 3, so the guide deactivates.
            if (!_guideRange)
                if ((host.position - target).magnitude < 3f)
                {
                    active = false;
                    return false;
                }

            position = target;
            return true;
        }

        public override void OnEnterScene()
        {
            try_start();
        }
    }

    public class PathGuide_GoGroup : PathGuide
    {
        private NpcGroup_Dll _target;
        private MapGuideRange_Dll _guideRange;
        private Vector3 _position;

        public PathGuide_GoGroup(long id, int sc, string group) : base(id, sc)
        {
            groupId = group;
        }

        public string groupId { get; }

        public NpcGroup_Dll target => _target;

        private bool try_start()
        {
            // The resolved group itself serves as the started flag, and its location is copied
            // once here.
            if (_target) return true;
            if (!isSceneValid) return false;

            if (NpcGroup_Dll.TryGet(groupId, out _target))
            {
                _guideRange = _target.guideRange;
                _position = _target.location;
                return true;
            }

            return false;
        }

        public override bool TryGetPosition(GuideType type, out Vector3 position)
        {
            position = Vector3.zero;
            var host = SceneCenter.followTarget;
            // Unlike the entity, region and scene guides, there is no 3-unit fallback here, so
            // without a guide range this guide never deactivates itself.
            if (try_start() && host != null)
            {
                if (_guideRange && _guideRange.Arrived(host.position, _position, type))
                {
                    active = false;
                    return false;
                }

                if (_guideRange && !_guideRange.ShowGuide(host.position, _position, type))
                    return false;

                position = _position;
                return true;
            }

            return false;
        }

        public override void OnEnterScene()
        {
            try_start();
        }
    }

    public class PathGuide_GoRegion : PathGuide
    {
        private Region_Dll _target;
        private MapGuideRange_Dll _guideRange;
        private Vector3 _position;

        public PathGuide_GoRegion(long id, int sc, long region) : base(id, sc)
        {
            regionId = region;
        }

        public long regionId { get; }

        public Region_Dll target => _target;

        private bool try_start()
        {
            if (_target) return true;
            if (!isSceneValid) return false;

            if (Region_Dll.TryGetRegionOut(regionId, out _target))
            {
                _guideRange = _target.guideRange;
                // The region centre is computed once at resolve time and reused on later calls.
                _position = _target.GetCenter();
                return true;
            }

            return false;
        }

        public override bool TryGetPosition(GuideType type, out Vector3 position)
        {
            var host = SceneCenter.followTarget;
            position = Vector3.zero;
            if (try_start() && host != null)
            {
                if (_guideRange && _guideRange.Arrived(host.position, _position, type))
                {
                    active = false;
                    return false;
                }

                if (_guideRange && !_guideRange.ShowGuide(host.position, _position, type))
                {
                    position = Vector3.zero;
                    return false;
                }

                if (!_guideRange)
                    if ((host.position - _position).magnitude < 3f)
                    {
                        active = false;
                        return false;
                    }

                position = _position;
                return true;
            }

            return false;
        }

        public override void OnEnterScene()
        {
            try_start();
        }
    }

    public class PathGuide_GoScene : PathGuide
    {
        private Teleport_Dll _tele;
        private MapGuideRange_Dll _guideRange;
        private Vector3 _position;

        /// <summary>
        /// sc is the scene in which the guide is shown; dst is the scene the teleporter must lead
        /// to.
        /// </summary>
        public PathGuide_GoScene(long id, int sc, int dst) : base(id, sc)
        {
            destiny = dst;
        }

        public int destiny { get; }

        private bool try_start()
        {
            if (_tele) return true;
            if (!isSceneValid) return false;

            if (SceneCenter.followTarget is not IModelEntity entity) return false;

            // The nearest teleporter is chosen relative to the host's position at resolve time and
            // is not reselected as the host moves.
            if (!Teleport_Dll.TryFindNearestTeleport(entity, destiny, out _tele)) return false;

            _position = _tele.transform.position;
            _guideRange = _tele.GetComponentInChildren<MapGuideRange_Dll>();
            return true;
        }

        public override bool TryGetPosition(GuideType type, out Vector3 position)
        {
            position = Vector3.zero;
            if (!try_start()) return false;

            var host = SceneCenter.followTarget;
            if (host == null) return false;

            if (_guideRange && _guideRange.Arrived(host.position, _position, type))
            {
                active = false;
                return false;
            }

            if (_guideRange && !_guideRange.ShowGuide(host.position, _position, type)) return false;

            if (!_guideRange)
                if ((host.position - _position).magnitude < 3f)
                {
                    active = false;
                    return false;
                }

            position = _position;
            return true;
        }

        /// <summary>
        /// Nothing is resolved on scene entry; resolution only happens lazily inside
        /// TryGetPosition.
        /// </summary>
        public override void OnEnterScene()
        {
        }
    }

    public class PathGuide_NpcRegion : PathGuide
    {
        private readonly long _regionId;
        private NpcRegion_Dll _target;
        private bool _started;
        private MapGuideRange_Dll _guideRange;

        public PathGuide_NpcRegion(long id, int sc, long rid) : base(id, sc)
        {
            _regionId = rid;
            try_start();
        }

        private bool try_start()
        {
            if (_started) return true;
            if (!isSceneValid) return false;

            if (!NpcRegion_Dll.TryGetRegionOut(_regionId, out _target)) return false;

            _guideRange = _target.GetComponentInChildren<MapGuideRange_Dll>();

            _started = true;
            return true;
        }

        public override bool TryGetPosition(GuideType type, out Vector3 position)
        {
            position = Vector3.zero;
            var host = SceneCenter.followTarget;
            if (host == null || !try_start()) return false;

            // The region's transform position is read on every call; like the station guide, this
            // one has no distance fallback when no guide range exists.
            var target = _target.transform.position;

            if (_guideRange && _guideRange.Arrived(host.position, target, type))
            {
                active = false;
                return false;
            }

            if (_guideRange && !_guideRange.ShowGuide(host.position, target, type))
            {
                position = Vector3.zero;
                return false;
            }

            position = target;
            return true;
        }

        public override void OnEnterScene()
        {
            try_start();
        }
    }

    public class PathGuide_Station : PathGuide
    {
        private readonly int _stationId;
        private IModelEntity _target;
        private bool _started;
        private MapGuideRange_Dll _guideRange;

        public PathGuide_Station(long id, int sc, int stationId) : base(id, sc)
        {
            _stationId = stationId;
            try_start();
        }

        public IModelEntity target => _target;

        /// <summary>
        /// False when the station is missing or has no entity.
        /// </summary>
        private static bool try_getnpc(int stationId, out IModelEntity npc)
        {
            var station = StationManager.GetStation(stationId);
            npc = station ? station.entity : null;
            return npc != null;
        }

        private bool try_start()
        {
            if (_started) return true;
            if (!isSceneValid) return false;

            if (!try_getnpc(_stationId, out _target)) return false;

            _guideRange = _target.GetComponentInChildren<MapGuideRange_Dll>();

            _started = true;
            return true;
        }

        public override bool TryGetPosition(GuideType type, out Vector3 position)
        {
            position = Vector3.zero;
            var host = SceneCenter.followTarget;
            if (host == null || !try_start()) return false;

            var target = _target.position;

            if (_guideRange && _guideRange.Arrived(host.position, target, type))
            {
                active = false;
                return false;
            }

            if (_guideRange && !_guideRange.ShowGuide(host.position, target, type))
            {
                position = Vector3.zero;
                return false;
            }

            position = target;
            return true;
        }

        public override void OnEnterScene()
        {
            try_start();
        }
    }

    public class PathGuide_Test : PathGuide
    {
        private Transform _transform;
        private MapGuideRange_Dll _range;

        /// <summary>
        /// sceneId -1 makes it valid in every scene; the range is taken from the transform itself,
        /// not its children.
        /// </summary>
        public PathGuide_Test(Transform t, long id) : base(id, -1)
        {
            _transform = t;
            _range = _transform.GetComponent<MapGuideRange_Dll>();
        }


        public override bool TryGetPosition(GuideType type, out Vector3 position)
        {
            // The position is read live and there is no arrival check, so this guide never
            // deactivates itself.
            position = _transform.position;
            if (SceneCenter.followTarget is not IModelEntity entity)
            {
                position = Vector3.zero;
                return false;
            }

            if (_range)
                if (!_range.ShowGuide(entity.position, position, type))
                {
                    position = Vector3.zero;
                    return false;
                }

            return true;
        }

        public override void OnEnterScene()
        {
        }
    }

    /// <summary>
    /// 自动寻路指引
    /// </summary>
    [LuaNameSpace]
    [LuaCallCSharp]
    public static class PathGuideManager
    {
        /// <summary>
        /// Kept in insertion order, which decides which active guide wins in TryFindLocation.
        /// </summary>
        static List<PathGuide> queue = new List<PathGuide>();

        /// <summary>
        /// LUA直接增加：前往场景
        /// </summary>
        [LuaNameSpace]
        public static void GotoScene(long guid, int src, int dst)
        {
            add(new PathGuide_GoScene(guid, src, dst));
        }

        [LuaNameSpace]
        public static void GotoEntity(long guid, int src, int npcId)
        {
            add(new PathGuide_GoEntity(guid, src, npcId));
        }

        [LuaNameSpace]
        public static void GotoRegion(long guid, int sc, long regionId)
        {
            add(new PathGuide_GoRegion(guid, sc, regionId));
        }

        [LuaNameSpace]
        public static void GotoGroup(long guid, int sc, string groupId)
        {
            add(new PathGuide_GoGroup(guid, sc, groupId));
        }

        [LuaNameSpace]
        public static void GotoStation(long guid, int sc, int stationId)
        {
            add(new PathGuide_Station(guid, sc, stationId));
        }

        [LuaNameSpace]
        public static void GotoNpcRegion(long guid, int sc, long regionId)
        {
            add(new PathGuide_NpcRegion(guid, sc, regionId));
        }

        static void add(PathGuide g)
        {
            // PathGuide does not override Equals, so only the very same object counts as present;
            // adding it again changes nothing, not even activation.
            if (queue.Contains(g)) return;
            var i = queue.Count;
            // Walks backward so RemoveAt does not skip entries; e.g. [g1 guid 5, g2 guid 7] plus a
            // new guide with guid 5 deactivates g2, removes g1, and leaves [g2, new] with only the
            // new guide active.
            while (--i >= 0)
                if (queue[i].guid == g.guid)
                    queue.RemoveAt(i);
                else
                    queue[i].active = false;

            queue.Add(g);
            g.active = true;
        }

        /// <summary>
        /// 激活指定项
        /// </summary>
        [LuaNameSpace]
        public static void SetActive(long guid)
        {
            // Exactly the guides with this guid become active; an unknown guid deactivates every
            // guide.
            for (var i = 0; i < queue.Count; i++)
                queue[i].active = queue[i].guid == guid;
        }

        /// <summary>
        /// 指引移除
        /// </summary>
        [LuaNameSpace]
        public static void RemoveGuide(long guid)
        {
            // Removing the active guide does not activate any other.
            var i = queue.Count;
            while (--i >= 0)
                if (queue[i].guid == guid)
                    queue.RemoveAt(i);
        }

        public static void Add(PathGuide guide)
        {
            add(guide);
        }

        [BlackList]
        internal static void Clear()
        {
            queue.Clear();
        }

        /// <summary>
        /// 计算激活项坐标
        /// </summary>
        [BlackList]
        public static bool TryFindLocation(GuideType type, out Vector3 position)
        {
            // An active guide whose marker is hidden (returns false) lets a later active guide
            // supply the position.
            for (var i = 0; i < queue.Count; i++)
            {
                var g = queue[i];
                if (g.active && g.TryGetPosition(type, out position)) return true;
            }

            position = Vector3.zero;
            return false;
        }
    }
}
