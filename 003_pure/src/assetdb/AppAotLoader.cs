/*
 * Runs app startup as a chain of AppAotTask coroutines. The tasks share this object as their
 * entity and pass results through its fields, such as sdkInfo, remoteVer, remoteHigh and remoteDB.
 * The order is Sdk, InitAssetDB and LoadConfig. Then, only if hot loading is supported,
 * LoadVersion and LoadBar run. Then, only if the remote version is higher, LoadAssetDB and
 * LoadAssembly run and the record is saved. In every case LoadHotfix and LoadHotMeta run last. The
 * caller sets assemblies, metadatas, metaUploader, loaderBar and root before driving Start, which
 * ends by removing the loading bar.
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
    
    public class AppAotLoader : IAotLoader
    {
        public readonly AssemblyRecord asmRecord = new AssemblyRecord();
        internal VersionData localVer;
        internal VersionData remoteVer;
        internal bool remoteHigh;
        internal JsonNode sdkInfo;
        internal AssetDB remoteDB;
        internal GameObject go;
        internal Asset_Prefab asset;
        internal IValueField<float> bar;


        public AotLoaderSetting loaderBar { get; set; }

        public UpLoadHotfixMetaCallback metaUploader { internal get; set; }

        public string[] assemblies { internal get; set; }

        public string[] metadatas { internal get; set; }

        public GameObject root { get; set; }

        /// <summary>
        /// localVer comes from the cached version file, or from the stream copy when that file
        /// cannot be read. The assembly record is loaded before any task compares against it.
        /// </summary>
        public IEnumerator Start()
        {
            NativeManager.Start();
            if (!localVer.Read(HotfixDll.asmVersionFile))
                localVer.ReadStream();
            asmRecord.Read(HotfixDll.asmRecordFile);
            var r = run_task();
            while (r.MoveNext())
                yield return null;
            r = run_task(new AppAotTask[] { new AppAot_LoadHotfix(), new AppAot_LoadHotMeta() });
            while (r.MoveNext())
                yield return null;
            cleanup();
        }

        private void cleanup()
        {
            if (go)
                Object.DestroyImmediate(go);

            if (asset != null)
                asset.ReleaseAsset(AssetLife.SceneLife);
        }

        private IEnumerator run_task()
        {
            var re = run_task(new AppAotTask[] { new AppAot_Sdk(),  new AppAot_InitAssetDB(),new AppAot_LoadConfig() });
            while (re.MoveNext())
                yield return null;

            // Leaving here skips only the update steps; Start still goes on to load the hotfix
            // assemblies and metadata.
            if (!AssetUtils.isHotloadSupported)
                yield break;

            re = run_task(new AppAotTask[] { new AppAot_LoadVersion(), new AppAot_LoadBar() });
            while (re.MoveNext())
                yield return null;

            if (remoteHigh)
            {
                re = run_task(new AppAotTask[] { new AppAot_LoadAssetDB(), new AppAot_LoadAssembly() });
                while (re.MoveNext())
                    yield return null;
                
                write_record();
            }
        }

        /// <summary>
        /// Sets entity on each task before starting it and pushes the task's progress to the bar on
        /// every step. At the first task with error set, it logs the message and then yields
        /// forever, so nothing after that task runs.
        /// </summary>
        private IEnumerator run_task(IReadOnlyList<AppAotTask> tasks)
        {
            for (var i = 0; i < tasks.Count; i++)
            {
                var cur = tasks[i];
                cur.entity = this;

                var r = BreakStep.Pause("Before " + cur.GetType().Name);
                while (r.MoveNext())
                    yield return null;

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

        private void write_record()
        {
            asmRecord.Write(HotfixDll.asmRecordFile);
            remoteVer.Write(HotfixDll.asmVersionFile);
        }
    }
}
