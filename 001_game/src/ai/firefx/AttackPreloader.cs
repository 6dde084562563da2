/*
 * Collects the animation ids that an attack's fire-fx trees play on the entity itself and asks
 * every AnimPreloader_Dll under the entity to preload them. Load starts the preload coroutine and
 * registers the object on the main-thread ticker. Each Tick then advances it until all returned
 * tasks report done, and only then unregisters and sets isDone. Read issues the same requests
 * synchronously and sets isDone as soon as they are sent, without waiting on the tasks. A static
 * set of source files, shared by all instances, lets each fx source be scanned only the first time
 * any instance meets it.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using pure.behavior;
using pure.database.tree;
using pure.ticker;
using pure.utils;
using pure.utils.animation;
using pure.utils.memory;
using pure.utils.task;

using game.ai.entity;
using game.ai.machine.vo;
using game.manager;
using game.mono.animator;

namespace game.ai.firefx
{
    public class AttackPreloader : ITicker
    {
        public bool isDone { get; private set; }

        /// <summary>
        /// Shared by every instance. Once a source file is added here, later attacks using the same
        /// file collect no ids from it, so their preloaders get no requests for it.
        /// </summary>
        private static HashSet<string> preloadedSkill = new HashSet<string>();

        private IModelEntity _entity;
        private AttackVO _vo;
        private IEnumerator _process;

        public AttackPreloader(IModelEntity entity, AttackVO vo)
        {
            _entity = entity;
            _vo = vo;
        }

        /// <summary>
        /// Must be called before Tick does any work. It returns this, so a caller can chain Load()
        /// and later poll isDone.
        /// </summary>
        public AttackPreloader Load()
        {
            _process = preload();
            EntityManager.mainThread.Add(this);
            return this;
        }

        /// <summary>
        /// Synchronous form of preload: it sends the same requests but sets isDone right away. If
        /// the entity has no AnimPreloader_Dll, it returns with isDone unchanged and marks no
        /// source file.
        /// </summary>
        public void Read()
        {
            using (var hs = new RecycleSetVO<int>())
            using (var wrap = new RecycleListVO<ICoTask>())
            {
                var animIds = hs.hashSet;
                var waiters = wrap.list;
                var res = _entity.GetComponentsInChildren<AnimPreloader_Dll>();
                if (res.Count == 0)
                {
                    return;
                }
                var fxList = _vo.fxlist;
                for (int i = 0; i < fxList.Count; ++i)
                {
                    var fx = fxList[i];
                    if (!preloadedSkill.Contains(fx.sourceFile))
                    {
                        preloadedSkill.Add(fx.sourceFile);
                        fx.Foreach(iter_tree, animIds, true);
                    }
                }

                for (var i = 0; i < res.Count; i++)
                {
                    var preloader = res[i];
                    foreach (var each in animIds)
                    {
                        var task = preloader.Preload(each);
                        if (task != null)
                        {
                            waiters.Add(task);
                        }
                    }
                }
                isDone = true;
            }
        }

        /// <summary>
        /// Visitor passed to Foreach; only animation actions aimed at the entity itself contribute.
        /// A Play action adds its anim id, and any other action adds its parameter id only when the
        /// parameter is a trigger. Because the target is a set, repeated ids collapse to one
        /// request.
        /// </summary>
        static void iter_tree(BehaviorTree<FireFxInput, FireFxOutput> node,
            ICollection<int> anims)
        {
            if (node is FireFxAct_Animation) {
                var anim = (FireFxAct_Animation)node;
                if (anim.animTarget == AnimatorTarget.Self) {
                    if (anim.actionType == AnimatorActionType.Play) {
                        anims.Add(anim.anim);
                    } else if (anim.paramType == AnimatorControllerParameterType.Trigger) {
                        anims.Add(anim.paramName);
                    }
                }
            }
        }

        /// <summary>
        /// The pooled set and list stay alive across yields and are released when the coroutine
        /// ends. The early yield break leaves no source file marked when there is no preloader.
        /// </summary>
        IEnumerator preload()
        {
            using (var hs = new RecycleSetVO<int>())
            using (var wrap = new RecycleListVO<ICoTask>())
            {
                var animIds = hs.hashSet;
                var waiters = wrap.list;
                var res = _entity.GetComponentsInChildren<AnimPreloader_Dll>();
                if (res.Count == 0)
                {
                    yield break;
                }
                var fxList = _vo.fxlist;
                for (int i = 0; i < fxList.Count; ++i)
                {
                    var fx = fxList[i];
                    if (!preloadedSkill.Contains(fx.sourceFile))
                    {
                        preloadedSkill.Add(fx.sourceFile);
                        fx.Foreach(iter_tree, animIds, true);
                    }
                }

                // Every preloader receives every collected id, e.g. two preloaders and three ids
                // make six Preload calls. A null result means nothing to wait for and is skipped.
                for (var i = 0; i < res.Count; i++)
                {
                    var preloader = res[i];
                    foreach (var each in animIds)
                    {
                        var task = preloader.Preload(each);
                        if (task != null)
                        {
                            waiters.Add(task);
                        }
                    }
                }
                // Polls once per tick. restart stays true only when every task is done, so an
                // empty waiter list ends the loop on the first pass.
                while (true)
                {
                    bool restart = true;
                    for (var i = 0; i < waiters.Count; i++)
                    {
                        if (!waiters[i].isDone)
                        {
                            restart = false;
                            break;
                        }
                    }
                    if (restart)
                    {
                        break;
                    }
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Called by the main-thread ticker after Load. A false MoveNext means the coroutine has
        /// ended, so the registration is dropped and isDone is set.
        /// </summary>
        void ITicker.Tick(double now)
        {
            if (_process != null && !_process.MoveNext())
            {
                _process = null;
                EntityManager.mainThread.Remove(this);
                isDone = true;
            }
        }
    }
}
