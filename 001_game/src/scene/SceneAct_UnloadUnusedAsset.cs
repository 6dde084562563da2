/*
 * Calls Unity's Resources.UnloadUnusedAssets at most once per configured interval across all
 * instances, tracked by a static timestamp. The coroutine waits for asset loading to finish and
 * flags MemoryResourcePrint as unloading for the duration of the unload. It ends without work when
 * the interval has not elapsed.
 */
using pure.assetdb;
using pure.behavior;
using pure.stateMachine.machine;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.task;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace game.scene
{
    [CpxAction("sce:unload_unused_assets")]
    public class SceneAct_UnloadUnusedAsset : CpxAction
    {
        /// <summary>
        /// Shared by every instance; it starts at 0, so the first run unloads once unscaled time
        /// reaches the interval.
        /// </summary>
        static float unload_time = 0;
        public float unloadUnsedAssetsInterval;
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            input.GetEntity<SceneEntity>().Print("SceneAct_UnloadUnusedAsset OnStart");
            GetContext<RpxProgress>(input).Start(process());
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return GetContext<RpxProgress>(input).MoveNext();
        }

        IEnumerator process()
        {
            var now = Time.unscaledTime;
            // The interval is in minutes: a value of 5 needs 300 seconds of unscaled time since
            // the last unload.
            if(now - unload_time >= unloadUnsedAssetsInterval * 60)
            {
                // Stamped before the wait, so the interval counts from when the check passed.
                unload_time = now;
                while (Asset.loadingCount != 0)
                {
                    GlobalLogger.Error("unload assets: asset = " + Asset.loadingCount);
                    yield return null;
                }
                MemoryResourcePrint.unloading = true;
                var opt = Resources.UnloadUnusedAssets();
                while (!opt.isDone)
                {
                    yield return null;
                }
                MemoryResourcePrint.unloading = false;
            }
        }
    }
}
