/*
 * Keeps a global set of scene objects shown on the map and tells a multicast listener about each
 * add, remove and clear. The static constructor hooks clear into EntityManager.ClearCallback;
 * clear empties the set and sends Clear with a null entity. GetEntities filters the set by entity
 * type. It then asks each object's map generator whether the object is visible at the given size
 * relative to the followed target, and returns the ids that pass.
 */
using System;
using System.Collections.Generic;
using game.ai.entity;
using game.manager;
using game.physic;
using pure.database;
using pure.lua;
using pure.utils.memory;
using XLua;

namespace game.ui
{
    [LuaCallCSharp]
    [LuaNameSpace]
    public static class MapManager
    {
        public readonly static HashSet<ISceneObject> entityList = new HashSet<ISceneObject>();

        [CSharpCallLua]
        public delegate void OnEntityChanged(ISceneObject en, int act);

        public enum Action : int
        {
            Add,
            Remove,
            Clear
        }

        private static OnEntityChanged onListChanged;

        static MapManager()
        {
            // Removing before adding keeps the hook registered only once.
            EntityManager.ClearCallback -= clear;
            EntityManager.ClearCallback += clear;
        }

        [XLua.BlackList]
        public static void Add(ISceneObject entity)
        {
            // Null and already-listed entities are ignored, so listeners get exactly one Add per
            // entity until it is removed or cleared.
            if (entity != null && !entityList.Contains(entity))
            {
                entityList.Add(entity);
                invoke(entity, (int) Action.Add);
            }
        }

        [XLua.BlackList]
        public static void Remove(ISceneObject entity)
        {
            if (entityList.Contains(entity))
            {
                entityList.Remove(entity);
                invoke(entity, (int) Action.Remove);
            }
        }

        [XLua.BlackList]
        public static void AddListener(OnEntityChanged action)
        {
            // Removing first means that adding the same delegate twice still leaves a single
            // registration.
            onListChanged -= action;
            onListChanged += action;
        }

        [XLua.BlackList]
        public static void RemoveListener(OnEntityChanged action)
        {
            onListChanged -= action;
        }

        private static void clear()
        {
            entityList.Clear();
            invoke(null, (int) Action.Clear);
        }

        /// <summary>
        /// The int is one of the Action values: Add, Remove or Clear. For Clear the entity is null.
        /// </summary>
        private static void invoke(ISceneObject en, int add)
        {
            onListChanged?.Invoke(en, add);
        }

        [LuaNameSpace]
        public static long[] GetEntities(int t, int size)
        {
            return GetEntities((EntityType) t, (MapSize) size);
        }

        public static long[] GetEntities(EntityType t, MapSize size)
        {
            var host = SceneCenter.followTarget;
            if (host == null)
            {
                // Without a followed target nothing is visible, and the shared empty buffer is
                // returned.
                return ZeroBuffer<long>.Buffer;
            }

            using (var vo = new RecycleListVO<long>())
            {
                foreach (var e in entityList)
                {
                    if (e.entityType != t)
                        continue;
                    var g = e.mapGenerator;
                    // Entities with no map generator are never reported.
                    if (g == null) continue;
                    // The followed target's position is passed as the point the generator's range
                    // is tested against.
                    if (g.Visible(e, size, host.position))
                    {
                        vo.list.Add(e.id);
                    }
                }

                // An empty result returns the shared empty buffer rather than a new zero-length
                // array.
                return vo.list.Count > 0 ? vo.list.ToArray() : ZeroBuffer<long>.Buffer;
            }
        }
    }
}
