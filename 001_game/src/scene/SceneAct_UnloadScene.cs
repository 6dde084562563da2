/*
 * Unloads the entity's main and extra scenes one after the other, waiting for each async unload to
 * finish, then removes the entity's bundles. In editor read mode no unload is issued and only the
 * bundle removal happens.
 */
using pure.behavior;
using pure.stateMachine.machine;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace game.scene
{
    [CpxAction("sce:unload_scene")]
    public class SceneAct_UnloadScene : CpxAction
    {
        protected override void OnStart(CpxInput input, CpxOutput output)
        {
            input.GetEntity<SceneEntity>().Print("SceneAct_UnloadScene OnStart");
            GetContext<RpxProgress>(input).Start(process(input));
        }
        protected override BehaviorStatus OnUpdate(CpxInput input, CpxOutput output)
        {
            return GetContext<RpxProgress>(input).MoveNext();
        }

        static IEnumerator process(CpxInput input)
        {
            var scene = input.GetEntity<SceneEntity>();
            var ld = scene.loadData;
            {
                AsyncOperation opt;
                // An empty scene name is skipped; the extra scene is unloaded only after the main
                // one is done.
                if (!string.IsNullOrEmpty(ld.scene))
                {
                    opt = get_unloader(ld.scene);
                    while (opt != null && !opt.isDone)
                    {
                        yield return null;
                    }
                }
                if (!string.IsNullOrEmpty(ld.extra))
                {
                    opt = get_unloader(ld.extra);
                    while (opt != null && !opt.isDone)
                    {
                        yield return null;
                    }
                }
            }
            // Bundles are removed only after both unloads have finished.
            scene.RemoveBundles();
        }
        /// <summary>
        /// Looks the scene up by path and returns an unload operation only if it is loaded; a null
        /// result ends the wait loop at once.
        /// </summary>
        static AsyncOperation get_unloader(string file)
        {
            var readMode = pure.assetdb.AssetDB.readMode;
            if (readMode == pure.assetdb.AssetReadMode.Editor) return null;
            var scene = UnityEngine.SceneManagement.SceneManager.GetSceneByPath(file);
            AsyncOperation opt = null;
            if (scene.isLoaded)
            {
                opt = UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(scene);
            }
            return opt;
        }
    }
}
