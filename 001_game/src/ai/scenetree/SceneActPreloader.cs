/*
 * Requests animation preloads for the animator keys that a scene act tree uses, and lets callers
 * either fire the requests or wait for them. Read and the preload coroutine work the same way:
 * they gather the entity's child AnimPreloader_Dll components, walk the tree with iter_tree into a
 * recycled set of int keys, and ask every preloader for every key. Read returns as soon as the
 * requests are issued. Load stores the coroutine and registers this object on the main-thread
 * ticker. Each Tick then advances the coroutine until every returned task reports isDone, after
 * which isDone is set and the object unregisters itself.
 */
using System.Collections;
using System.Collections.Generic;
using game.ai.entity;
using game.manager;
using game.mono.animator;
using pure.behavior;
using pure.database;
using pure.database.tree;
using pure.ticker;
using pure.utils.animation;
using pure.utils.memory;
using pure.utils.task;
using UnityEngine;

namespace game.ai.scenetree
{
    /// <summary>
    /// Stays registered on EntityManager.mainThread only from Load until its coroutine ends; isDone
    /// is the flag the runner polls while it waits.
    /// </summary>
    public class SceneActPreloader : ITicker
    {
        private IEnumerator _process;
        private IModelEntity _entity;
        private SceneActRoot _root;

        public bool isDone { get; private set; }

        public SceneActPreloader(IModelEntity entity, SceneActRoot root)
        {
            _root = root;
            _entity = entity;
        }

        public SceneActPreloader Load()
        {
            // The iterator body runs no code until the first Tick calls MoveNext, so nothing is
            // requested before the ticker picks this object up.
            _process = preload();
            EntityManager.mainThread.Add(this);
            return this;
        }

        public void Read()
        {
            var preloaders = _entity.GetComponentsInChildren<AnimPreloader_Dll>();
            // With no preloader component there is nothing to ask, so the tree is not walked at
            // all.
            if (preloaders.Count == 0)
            {
                return;
            }

            using (var iter_info = new RecycleSetVO<int>())
            using (var loadList = new RecycleListVO<ICoTask>())
            {
                var idx = iter_info.hashSet;
                // The set removes duplicate keys, so a clip or trigger used by several nodes is
                // requested only once per preloader.
                _root.Foreach(iter_tree, idx, true);
                if (idx.Count == 0)
                {
                    return;
                }

                var loads = loadList.list;
                for (var i = 0; i < preloaders.Count; i++)
                {
                    var pre = preloaders[i];
                    foreach (var ii in idx)
                    {
                        // A null result is not tracked, so it never holds up completion.
                        var load = pre.Preload(ii);
                        if (load != null)
                        {
                            loads.Add(load);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called for each visited node, but only SceneAct_Animation nodes add anything: a Play
        /// action adds its anim key; otherwise a Trigger parameter adds paramName, and any other
        /// parameter type adds nothing.
        /// </summary>
        private static void iter_tree(BehaviorTree<SceneInput, SceneOutput> node,
            ICollection<int> set)
        {
            if (node is SceneAct_Animation sa)
            {
                if (sa.actionType == AnimatorActionType.Play)
                {
                    set.Add(sa.anim);
                }
                else if (sa.paramType == AnimatorControllerParameterType.Trigger)
                {
                    set.Add(sa.paramName);
                }
            }
        }

        private IEnumerator preload()
        {
            var preloaders = _entity.GetComponentsInChildren<AnimPreloader_Dll>();
            if (preloaders.Count == 0)
            {
                yield break;
            }

            using (var iter_info = new RecycleSetVO<int>())
            using (var loadList = new RecycleListVO<ICoTask>())
            {
                var idx = iter_info.hashSet;
                _root.Foreach(iter_tree, idx, true);
                if (idx.Count == 0)
                {
                    yield break;
                }

                var loads = loadList.list;
                for (var i = 0; i < preloaders.Count; i++)
                {
                    var pre = preloaders[i];
                    foreach (var ii in idx)
                    {
                        var load = pre.Preload(ii);
                        if (load != null)
                        {
                            loads.Add(load);
                        }
                    }
                }

                // Polls all tasks on each tick and leaves c true only if none is pending; with
                // three tasks where the second is still loading, the scan stops at index 1 and the
                // coroutine yields one tick.
                var c = false;
                while (!c)
                {
                    c = true;
                    for (int i = 0; i < loads.Count; i++)
                    {
                        if (!loads[i].isDone)
                        {
                            c = false;
                            break;
                        }
                    }

                    if (!c)
                    {
                        yield return null;
                    }
                }
            }
        }

        /// <summary>
        /// Without a prior Load, _process is null and Tick does nothing. When MoveNext returns
        /// false, including the early yield break cases, the preloader is marked done and removed
        /// from the ticker.
        /// </summary>
        public void Tick(double now)
        {
            if (_process != null)
            {
                if (!_process.MoveNext())
                {
                    isDone = true;
                    EntityManager.mainThread.Remove(this);
                }
            }
        }
    }
}
