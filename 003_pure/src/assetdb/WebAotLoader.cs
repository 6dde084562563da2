/*
 * Brings up the app when all content comes over HTTP, as one coroutine that must be driven to its
 * end. Start waits for the native prelogin reply, runs the loading-bar and config tasks, loads the
 * current version, then runs the asset catalogue and hotfix tasks, and finally frees go and asset.
 * The tasks share state through the fields of this loader, which run_task hands them as entity.
 * Any failure is logged and the coroutine then yields forever, so startup stops at that step and
 * never finishes.
 */
using System.Collections;
using System.Collections.Generic;
using pure.native;
using pure.ui;
using pure.utils.debug;
using pure.utils.json;
using UnityEngine;

namespace pure.assetdb
{
    /// <summary>
    /// The first stage when everything comes over HTTP: the loading bar, the remote config, the
    /// catalogue of the current version and the hot-update assemblies, in that order.
    /// </summary>
    public class WebAotLoader : IAotLoader
    {
        internal VersionData version;
        internal JsonNode sdkInfo;
        internal GameObject go;
        internal Asset_Prefab asset;
        internal IValueField<float> bar;

        public AotLoaderSetting loaderBar { get; set; }

        public UpLoadHotfixMetaCallback metaUploader { internal get; set; }

        public string[] assemblies { internal get; set; }

        public string[] metadatas { internal get; set; }

        public GameObject root { get; set; }

        public IEnumerator Start()
        {
            NativeManager.Start();
            var form = new NativeForm_Prelogin();
            NativeManager.Send(form);
            while (!form.isDone)
                yield return null;
            sdkInfo = form.response;
            // Without SDK info the coroutine logs and then spins forever, so nothing after this
            // point runs.
            if (sdkInfo == null)
            {
                GlobalLogger.Error("get sdk info fail");
                while (true) yield return null;
            }

            var r = run_task(new WebAotTask[] { new WebAot_LoaderBar(), new WebAot_LoadConfig() });
            while (r.MoveNext())
                yield return null;

            var loader = new VersionLoader();
            var re = loader.Load();
            while (re.MoveNext())
                yield return null;
            if (loader.error)
            {
                GlobalLogger.Error(loader.errmsg);
                while (true) yield return null;
            }

            // Stored on the loader before the second batch, where those tasks can reach it through
            // entity.
            version = loader.version;
            r = run_task(new WebAotTask[] { new WebAot_LoadAssetDB(), new WebAot_LoadHotfix() });
            while (r.MoveNext())
                yield return null;
            // Cleanup comes only after every task has finished; Unity's bool test on go is also
            // false for an object that is already destroyed.
            if (go)
                Object.DestroyImmediate(go);
            if (asset != null)
                asset.ReleaseAsset(AssetLife.SceneLife);
        }

        /// <summary>
        /// Runs the tasks strictly in list order, giving each this loader as entity before its
        /// Start. The bar gets the current task's progress on every step. A task that ends with
        /// error halts the whole chain.
        /// </summary>
        private IEnumerator run_task(IReadOnlyList<WebAotTask> tasks)
        {
            for (var i = 0; i < tasks.Count; i++)
            {
                var cur = tasks[i];
                cur.entity = this;
                var rr = cur.Start();
                while (rr.MoveNext())
                {
                    if (bar != null)
                        bar.SetValue(cur.progress);
                    yield return null;
                }

                if (cur.error)
                {
                    GlobalLogger.Error($"{cur} error: {cur.errmsg}");
                    while (true) yield return null;
                }
            }
        }
    }

    /// <summary>
    /// One startup stage. run_task reads progress while Start runs, and checks error and errmsg
    /// once it ends.
    /// </summary>
    internal abstract class WebAotTask
    {
        internal WebAotLoader entity;
        internal protected float progress { get; protected set; }

        internal protected bool isDone { get; protected set; }

        internal protected bool error { get; protected set; }

        internal protected string errmsg { get; protected set; }

        internal abstract IEnumerator Start();
    }
}
