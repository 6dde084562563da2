/*
 * Clears scene-scoped memory once asset loading has settled: OnStart hands a coroutine to the
 * per-input RpxProgress context, and each OnUpdate advances it through that context and returns
 * its status. The coroutine waits until no asset is loading, then clears and purges pools,
 * destroys scene-life objects and coroutines, saves the asset database if it is dirty and notifies
 * Lua that the level loaded.
 */
using pure.assetdb;
using pure.behavior;
using pure.lua;
using pure.stateMachine.machine;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.task;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;

namespace game.scene
{
    [CpxAction("sce:clear_memory")]
    public class SceneAct_ClearMemory : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            input.GetEntity<SceneEntity>().Print("SceneAct_ClearMemory OnStart");
            GetContext<RpxProgress>(input).Start(process());
        }
        private static IEnumerator process()
        {
            // Polls once per update until the loading count drops to zero; a count that never
            // drops keeps the action running.
            while (Asset.loadingCount > 0)
            {
                yield return null;
            }
            GameObjectPool.ClearPool(LifeMode.SceneLife);
            GameObjectPool.PurgePool(LifeMode.LongLife);
            GameObjectUtils.DestroySceneLifeObject();
            RuntimeObject.Destory();
            CoroutineTask.StopCoroutine(LifeMode.SceneLife);
            AssetDB.SaveIfDirty();
            LuaManager.levelLoaded?.Action();
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return GetContext<RpxProgress>(input).MoveNext();
        }
    }
}
