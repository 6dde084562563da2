/*
 * Once no asset is loading, frees scene-life assets in the asset database, clears residual scene
 * bundles, runs the Lua garbage collector, prints asset status and forces a .NET garbage
 * collection. The work runs as a coroutine started in OnStart and advanced by each update through
 * the per-input RpxProgress context.
 */
using pure.assetdb;
using pure.behavior;
using pure.lua;
using pure.stateMachine.machine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace game.scene
{
    [CpxAction("sce:purge_assetbundle")]
    public class SceneAct_PurgeAssetBundle : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            input.GetEntity<SceneEntity>().Print("SceneAct_PurgeAssetBundle OnStart");
            GetContext<RpxProgress>(input).Start(process());
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return GetContext<RpxProgress>(input).MoveNext();
        }
        private static IEnumerator process()
        {
            while (Asset.loadingCount != 0)
            {
                yield return null;
            }
            AssetDB.FreeMemory(AssetLife.SceneLife);
            SceneResidualBundles.Clear();
            LuaManager.GC();
            AssetDB.PrintAssetStatus();
            GC.Collect();
        }
    }
}
