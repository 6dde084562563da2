/*
 * Component that asks AnimatorManager to load one clip entry from its pool into its Animator, at
 * most once per key. Preload first checks the pool, the animator and that the controller is an
 * AnimatorOverrideController, and logs an error and returns no task if any check fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using pure.assetdb;
using pure.refactor;
using pure.utils.debug;
using pure.utils.task;
using pure;
using pure.ticker;
using pure.utils.mathTools;
using pure.utils.memory;
using UnityEngine;

using game.asset;
using pure.physic;

namespace game.mono.animator {
    public abstract class AnimPreloader_Dll : MonoBehaviour {

        public AnimClipPool_Dll pool;
        public Animator animator;

        HashSet<int> _loaded = new HashSet<int>();
    
        public ICoTask Preload(int key) {
            if (!pool) {
                GlobalLogger.Error($"{this} AnimClipPool lost", gameObject);
                return default;
            }

            if (!animator) {
                GlobalLogger.Error($"{this} Animator lost", gameObject);
                return default;
            }
        
            if (!(animator.runtimeAnimatorController is AnimatorOverrideController)) {
                GlobalLogger.Error($"{this} Animator.runtimeController is not AnimatorOverrideController", gameObject);
                return default;
            }

            // Keys already requested return no task, and the key is recorded before the pool
            // lookup, so a key missing from the pool is not looked up again.
            if (_loaded.Contains(key)) {
                return default;
            }
            _loaded.Add(key);
            if (!pool.TryGet(key, out var state)) {
                return null;
            }
            _loaded.Add(key);
            return AnimatorManager.Add(animator, state);
        }
    }
}
