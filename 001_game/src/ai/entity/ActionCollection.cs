/*
 * Keeps an entity's action scene sources, each found by action type and phase, along with a cache
 * of tree runners keyed by each source's hash. Set installs a new list and drops, with an error
 * log, entries whose treeSource tests false. Change swaps the source of a matching entry or
 * appends a new one, and TryGet returns the first match. CacheRunner stores a runner,
 * GetCachedRunner hands it out once, and RemoveCacheAt exits and drops it. Every member locks the
 * same private object, so the list and the cache are only read or written under that one lock.
 */
using System.Collections.Generic;
using UnityEngine;
using game.mono.data;
using game.mono.ai;
using pure.database;
using game.ai.scenetree;
using pure.utils.debug;

namespace game.ai.entity
{
    public class ActionCollection
    {
        /// <summary>
        /// Shared empty array, so _actions is never null before the first Set call.
        /// </summary>
        private static readonly SourceScene[] nothing = new SourceScene[0];

        private SourceScene[] _actions = nothing;
        private readonly Dictionary<int, TreeActCache> _cache = new Dictionary<int, TreeActCache>();
        private readonly object _root = new object();

        /// <summary>
        /// The list must not be null, because list.Length is read before any check.
        /// </summary>
        public void Set(SourceScene[] list)
        {
            lock (_root)
            {
                _actions = list;
                // A first pass looks for a missing tree source. If none is found, the caller's
                // array is kept as it is and nothing is copied.
                var _sd = true;
                for (var _si = 0; _si < list.Length; _si++)
                {

                    if (!list[_si].treeSource)
                    {
                        _sd = false;
                        break;
                    }
                }

                if (_sd)
                    return;


                // The pooled handle comes from MemoryDisposeQueue and is disposed when the lock
                // block ends.
                using var _sdr = MemoryDisposeQueue<SourceScene>.ObtainDisposeHandle(out var t);;

                var _se = t.list;

                for (var _si = 0; _si < list.Length; _si++)
                {
                    if (!list[_si].treeSource)
                    {
                        Debug.LogError($"{list[_si]} lost");
                        continue;
                    }

                    _se.Add(list[_si]);
                }
                // ToArray copies the kept entries, so _actions does not refer to the pooled list
                // after the handle is disposed.
                _actions = _se.ToArray();
            }

        }

        public void Change(ActionType m, ActionPhase phase, TreeSource<SceneActRoot> action)
        {
            lock (_root)
            {
                // The first entry with the same mode and phase is updated in place, so any other
                // duplicates are left untouched.
                for (var i = 0; i < _actions.Length; i++)
                {
                    if (_actions[i].mode == m && _actions[i].phase == phase)
                    {
                        _actions[i].ChangeSource(action);
                        return;
                    }
                }

                // When nothing matches, the array grows by one. For example, 3 entries become a
                // new 4-slot array with the new scene at index 3.
                var newSc = new SourceScene() { mode = m, phase = phase, source = action };
                var _list = new SourceScene[_actions.Length + 1];
                System.Array.Copy(_actions, _list, _actions.Length);
                _list[_list.Length - 1] = newSc;
                _actions = _list;
            }
        }

        internal void CacheRunner(SourceScene src, TreeActCache runner)
        {
            lock (_root)
            {
                // An existing runner for the same hash is replaced without Exit being called on
                // it.
                if(_cache.ContainsKey(src.hash))
                {
                    _cache[src.hash] = runner;
                    return;
                }

                _cache.Add(src.hash, runner);
            }
        }

        internal TreeActCache GetCachedRunner(SourceScene src)
        {
            lock (_root)
            {
                TreeActCache cache = null;
                if (_cache == null) return cache;
                // Taking a runner also removes it, so each cached runner is returned at most once.
                if (_cache.TryGetValue(src.hash, out cache))
                {
                    _cache.Remove(src.hash);
                }
                return cache;
            }
        }

        public void RemoveCacheAt(ActionType m, ActionPhase phase)
        {
            lock (_root)
            {
                if (_cache == null) return;
                // TryGet takes the same lock again. C# lock is re-entrant on the same thread, so
                // this nested call does not block.
                if (TryGet(m, phase, out var acScene))
                {
                    if (_cache.TryGetValue(acScene.hash, out var run))
                    {
                        // The runner is exited before it leaves the cache.
                        run.Exit();
                        _cache.Remove(acScene.hash);
                    }
                }
            }
        }

        public bool TryGet(ActionType m, ActionPhase phase, out SourceScene act)
        {
            lock (_root)
            {
                for (var i = 0; i < _actions.Length; i++)
                {
                    if (_actions[i].mode == m && _actions[i].phase == phase)
                    {
                        act = _actions[i];
                        return true;
                    }
                }

                act = null;
                return false;
            }
        }

        public bool TryGet(ActionType m, out SourceScene act)
        {
            return TryGet(m, ActionPhase.Normal, out act);
        }
    }
}
