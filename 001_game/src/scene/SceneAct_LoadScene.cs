/*
 * Loads the entity's scene, plus an optional extra scene, additively through a SceneLoader and
 * holds the action running until the loader reports done. OnStart resolves both scene assets from
 * the asset database and builds the loader, choosing the editor or runtime variant by read mode.
 * Each update then refreshes the entity's load data and checks the loader. A missing main scene
 * asset makes OnStart throw.
 */
using pure.assetdb;
using pure.behavior;
using pure.database.tree;
using pure.stateMachine.machine;
using System;
using UnityEngine.SceneManagement;

namespace game.scene
{
    [CpxAction("sce:load_scene")]
    public class SceneAct_LoadScene : CpxAction
    {
        private class Context : RpxContext
        {
            public SceneLoader loader;
            protected override void Clean()
            {
                loader = null;
            }
        }
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            var ent = input.GetEntity<SceneEntity>();
            ent.Print("SceneAct_LoadScene OnStart");
            ctx.status = CompStatus.RUNING;
            ctx.loader = get_loader(ent);
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            var ctx = GetContext<Context>(input);
            if(ctx.status == CompStatus.RUNING)
            {
                input.GetEntity<SceneEntity>().loadData.Update();
                // Load data is refreshed on every running update before the done check, including
                // the update that completes.
                if (ctx.loader.isDone)
                {
                    ctx.status = CompStatus.COMPLETE;
                }
            }
            return ctx.status.Get();
        }
        private static SceneLoader get_loader(SceneEntity self)
        {
            var ld = self.loadData;
            get_asset(ld.scene, out var asset);
            get_asset(ld.extra, out var extra);
            // Only the main scene is required; a missing extra just passes null to SetExtra.
            if (asset == null)
            {
                throw new Exception("scene [" + ld.scene + "] lost");
            }
            return get_loader()
                .SetEntity(self)
                .SetExtra(extra)
                .SetScene(asset)
                .SetLoadMode(LoadSceneMode.Additive)
                .Execute();
        }
        private static SceneLoader get_loader()
        {
            // Editor read mode gets the editor loader, and every other mode gets the runtime
            // loader.
            if (AssetDB.readMode == AssetReadMode.Editor)
            {
                return new SceneLoader_Editor();
            }
            return new SceneLoader_Runtime();
        }
        private static void get_asset(string file, out Asset_Scene asset)
        {
            if (string.IsNullOrEmpty(file))
            {
                asset = null;
            }
            else if (AssetDB.readMode == AssetReadMode.Editor)
            {
                asset = AssetDB.instance.SelectOne<Asset_Scene>(AssetType.Scene, file);
       
                // In editor mode a file missing from the database still gets an asset built from
                // its path, so the lost-scene exception can only come from runtime mode or an
                // empty name.
                if (asset == null)
                {
                    asset = new Asset_Scene
                    {
                        file = file
                    };
                }
            }
            else
            {
                asset = AssetDB.instance.SelectOne<Asset_Scene>(AssetType.Scene, file);
            }
        }
    }
}
