/*
 * Moves the local asset cache to a new version. AppEntryRotator runs a fixed chain of tasks, each
 * driven frame by frame, and every task shares the rotator as ctx. The chain unloads the current
 * assets and UI, reloads Lua and the language, shows a progress bar prefab, and fetches the new
 * version's bundle.ver into the cache. It then compares that DB with the current AssetDB on worker
 * jobs, sorting file assets into those to download and those already on disk, and downloads the
 * former in parallel. The first failing task stops the chain, so the final install runs only after
 * every earlier task succeeded.
 */
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using pure.assetdb;
using pure.lang;
using pure.net;
using UnityEngine;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.task;
using game.ui;
using game.mediator;
using pure.lua;
using pure.utils.fileTools;
using XLua;

namespace game.entry
{
    internal class AppEntryRotator
    {
        internal VersionData to;
        internal AssetDB nextDB;
        /// <summary>
        /// Filled by AppRotate_CheckAsset. loadAssets holds files that are missing or wrong on disk
        /// and are not Remote; AppRotate_LoadAsset downloads them.
        /// </summary>
        internal List<IFileAsset> loadAssets;
        /// <summary>
        /// Files already in the cache with the right size, marked Persist by AppRotate_CheckAsset.
        /// </summary>
        internal List<IFileAsset> rotateAssets;
        /// <summary>
        /// Set by AppRotate_ShowBar only when the bar prefab instantiated. While it is null,
        /// GetLuaBar returns LoginBar_None. Rotate destroys it at the end.
        /// </summary>
        internal PreloadAsset asset;
        /// <summary>
        /// Created at the start of Rotate and disposed after the task chain, so any Lua bar from
        /// GetLuaBar has to be disposed inside its own task.
        /// </summary>
        internal LuaEnv luaState;
        public bool error { get; private set; }
        public string errmsg { get; private set; }

        public int indent { get; set; }

        public AppEntryRotator(VersionData v)
        {
            this.to = v;
        }

        /// <summary>
        /// Builds the progress bar view for a task. Without a live bar instance it returns
        /// LoginBar_None. Given a Lua module name, it requires that module through the rotator's
        /// Lua state and wraps it. If the require throws, or no name is given, it falls back to
        /// LoginBar_Simple on the same instance.
        /// </summary>
        internal ILoginBar GetLuaBar(string sub, string lua)
        {
            if (asset == null || !asset.instance)
            {
                return new LoginBar_None();
            }

            GameObjectUtils.SetActive(asset.instance, true);

            if (!string.IsNullOrEmpty(lua))
            {
                lua = LuaManager.GetLuaKey(lua);

                try
                {
                    var b = luaState.Require<ILuaBar>(lua);
                    return new LoginBar_XLua(asset.instance, sub, b);
                }
                catch (System.Exception)
                {
                }
            }

            return new LoginBar_Simple( asset.instance, sub);
        }

        /// <summary>
        /// The order matters. Cleanup must come before Init's Lua reload, and the bar must exist
        /// before CheckAsset and LoadAsset ask for it. LoadDB writes bundle.ver before CheckAsset
        /// reads it, and Final installs what CheckAsset and LoadAsset prepared.
        /// </summary>
        private IEnumerable<GameTask> get_task()
        {
            return new GameTask[]
            {
                new AppRotate_CleanUp() { ctx = this },
                new AppRotate_Init() { ctx = this },
                new AppRotate_ShowBar() { ctx = this },
                new AppRotate_LoadDB() { ctx = this },
                new AppRotate_CheckAsset() { ctx = this },
                new AppRotate_LoadAsset() { ctx = this },
                new AppRotate_Final() { ctx = this },
            };
        }

        public IEnumerator Rotate()
        {
            // Without hotload support the coroutine ends at once with error still false, so
            // AppEntryReloader goes on to login.
            if (!AssetUtils.isHotloadSupported)
            {
                yield break;
            }

            luaState = LuaManager.Initialize(new LuaEnv());

            using (new EntryPrint(this))
            {
                var tasks = get_task();

                var e1 = run_task(tasks);
                while (e1.MoveNext()) yield return null;

                // The error is only logged here. The cleanup below still runs, and callers read
                // error and errmsg afterwards.
                if (this.error)
                {
                    Debug.LogError("rotate error: " + errmsg);
                }
            }

            // Runs whether or not a task failed, and the preload bar and pooled objects are
            // released as well.
            luaState.Dispose();

            if (asset != null)
            {
                asset.Destroy();
                asset = null;
            }

            GameObjectPool.ClearPool(LifeMode.SceneLife);
            GameObjectPool.ClearPool(LifeMode.LongLife);
        }

        private IEnumerator run_task(IEnumerable<GameTask> tasks)
        {
            foreach (GameTask t in tasks)
            {
                t.indent = this.indent + 1;
                var e2 = t.Execute();
                while (e2.MoveNext()) yield return null;
                
                // Only the first failure is kept. Later tasks, including AppRotate_Final, are
                // skipped, so the current version and DB stay installed.
                if (t.error)
                {
                    error = true;
                    errmsg = t.errmsg;
                    break;
                }
            }
        }
    }

    internal abstract class AppRotateTask : GameTask
    {
        internal AppEntryRotator ctx;
    }

    internal class AppRotate_CleanUp : AppRotateTask
    {
        protected override IEnumerator Run()
        {
            // Waits for every in-flight load to finish before anything those loads might use is
            // destroyed.
            while (Asset.loadingCount > 0)
            {
                yield return null;
            }

            if (entity.entrance)
            {
                Object.DestroyImmediate(entity.entrance);
                entity.entrance = null;
            }

            AssetUtils.ResetAddressBook();
            PanelManager.Clear();
            LogManager.ClearPool();
            GameObjectPool.ClearPool(LifeMode.SceneLife);
            GameObjectPool.ClearPool(LifeMode.LongLife);
            ShaderCollection.Clear();
            AssetDB.instance.DestoryAssets();

            var e3 = unload();
            while (e3.MoveNext()) yield return null;
            isDone = true;
        }

        private static IEnumerator unload()
        {
            // The flag stays set while unused assets are unloaded. RuntimeObject.Destory runs only
            // after that operation completes.
            MemoryResourcePrint.unloading = true;
            var opt = Resources.UnloadUnusedAssets();

            while (!opt.isDone)
            {
                yield return null;
            }

            MemoryResourcePrint.unloading = false;
            RuntimeObject.Destory();
        }
    }

    internal class AppRotate_Init : AppRotateTask
    {
        protected override IEnumerator Run()
        {
            // Yields one frame before reloading the Lua files. xlang is then initialised with the
            // saved language through the Lua state created in Rotate.
            yield return null;
            var e4 = LuaManager.LoadFile();
            while (e4.MoveNext()) yield return null;
            string lang = XLang.GetLangSetting();
            ctx.luaState.Require<LuaTable>("xlang").Get<LuaFunction>("init").Action(lang);
        }
    }

    internal class AppRotate_ShowBar : AppRotateTask
    {
        protected override IEnumerator Run()
        {
            var asset = new PreloadAsset();
            var e5 = asset.Read("Assets/Res/Prelogin/Panel_SP/PreloadPanel.prefab");
            while (e5.MoveNext()) yield return null;

            // A missing instance is not an error: the task ends without setting ctx.asset, so
            // later bars become LoginBar_None.
            if (!asset.instance)
            {
                asset.Destroy();
                yield break;
            }

            ctx.asset = asset;
            var layer = CanvasManager.uiGroup.GetLayerByName("Top");
            GameObject go = asset.instance;
            go.name = "version_rotate_bar";
            // Passing false keeps the prefab's local layout rather than its world position under
            // the Top layer.
            go.transform.SetParent(layer.transform, false);
            GameObjectUtils.SetActive(go, true);

            var anim = go.GetComponent<UIAnimation_Dll>();

            // When the show animation exists, it plays to the end before the next task starts.
            if (anim)
            {
                var e6 = anim.Play(UIAnimation_Dll.Mode.Show);
                while (e6.MoveNext()) yield return null;
            }
        }
    }

    internal class AppRotate_LoadDB : AppRotateTask
    {
        protected override IEnumerator Run()
        {
            // The descriptor lives at <version directory>/bundle.ver, both under the remote root
            // and under HotfixDll.cacheRoot.
            string f1 = ctx.to.directory + "/bundle.ver";
            string path_full = HotfixDll.cacheRoot + "/" + f1;

            // A descriptor already in the cache skips the download entirely, without an error.
            if (File.Exists(path_full))
            {
                yield break;
            }

            var req = new Req_Bytes()
            {
                url = RemoteAssetSite.ResourceRoot + "/" + f1,
                fileSize = 1000,
                storage = RemoteAssetSite.GetStorage(),
                mode = LoadMode.LoadRemote,
            };

            // Storage may be null; it is given the version and object name only when present.
            if (req.storage != null)
            {
                req.storage.SetVersion(ctx.to.version).SetName(RemoteAssetSite.ObjectName(f1));
            }

            req = AssetDB.loader.Load(req, true);

            while (!req.isDone)
            {
                var max = req.totalValue;

                // A non-positive total is replaced by 100, so the division never divides by zero.
                if (max <= 0)
                {
                    max = 100;
                }

                progress = req.currentValue / max;
                yield return null;
            }

            if (req.error)
            {
                error = true;
                errmsg = $"load bundle {ctx.to} fail";
            }
            else
            {
                // Writes the downloaded bytes to the cache path that ReadDB reads in the next
                // task.
                FileTools.WriteFile(path_full, req.asset);
            }
        }
    }

    internal class AppRotate_CheckAsset : AppRotateTask
    {
        /// <summary>
        /// Reads the cached bundle.ver for a version and decodes it into a fresh AssetDB. Returns
        /// null when the file can't be read.
        /// </summary>
        private static AssetDB ReadDB(in VersionData vo)
        {
            string  f1 = vo.directory;
            string path_full = HotfixDll.cacheRoot + "/" + f1 + "/bundle.ver";

            if (!FileTools.ReadFile(path_full, out byte[] ret))
            {
                return null;
            }

            var d = new AssetDB();
            new AssetDBDecoder(d).Decode(ret);
            return d;
        }

        protected override IEnumerator Run()
        {
            var next_db = ReadDB(ctx.to);

            if (next_db == null)
            {
                isDone = true;
                error = true;
                errmsg = $"read adb [{ctx.to}] fail";
                yield break;
            }

            var units = new List<cache_unit>();

            // Each file asset table except VideoStream gets its own cache_unit. parse_table
            // compares that table against the current AssetDB, run through ThreadSystem.Run.
            foreach (var type in AssetFactory.fileAssetTables)
            {
                if (type == AssetType.VideoStream)
                {
                    continue;
                }

                AssetDB cdb = AssetDB.instance;

                var cache = new cache_unit()
                {
                    type = type,
                    current = cdb,
                    next = next_db
                };

                units.Add(cache);
                ThreadSystem.Run(parse_table, cache);
            }

            using (ILoginBar bar = ctx.GetLuaBar("sub_2", "Bar_AbDownloadVideo").SetKeep(false)
                       .SetVersion(ctx.to).SetPhase(1))
            {
                // Polls the units every frame. total starts at 1, and each unit's cntTotal also
                // starts at 1, so the ratio never divides by zero. For example, two scanned tables
                // of 10 and 20 entries give total 31, so a finished scan shows at most 30/31.
                do
                {
                    var ok = 0;
                    var total = 1;
                    var done = 0;

                    foreach (cache_unit cache in units)
                    {
                        total += cache.cntTotal;
                        done += cache.cntDone;

                        if (cache.ok)
                        {
                            ok += 1;
                        }
                    }

                    this.progress = (float)done / total;
                    bar.SetProgress(done, total);

                    // Leaves once every unit has set ok, which parse_table does only after filling
                    // its lists.
                    if (ok >= units.Count)
                    {
                        break;
                    }

                    yield return null;
                } while (true);

                // One more frame passes before the bar is disposed.
                yield return null;
            }

            this.isDone = true;

            var loads = new List<IFileAsset>();
            var rotates = new List<IFileAsset>();

            // Unit lists are read only after all units report ok, so the merge sees complete
            // results.
            foreach (cache_unit c in units)
            {
                loads.AddRange(c.loads);
                rotates.AddRange(c.rotates);
            }

            ctx.loadAssets = loads;
            ctx.rotateAssets = rotates;
            ctx.nextDB = next_db;
        }

        /// <summary>
        /// cntTotal is the next table's size, while cntDone counts only its IFileAsset entries. A
        /// cached file counts as valid only when
        /// &lt;cacheRoot&gt;/&lt;filePath&gt;.&lt;hashCode&gt; exists with exactly fileSize bytes.
        /// </summary>
        private static void parse_table(cache_unit cache)
        {
            AssetType type = cache.type;
            AssetSheet tableCurrent = cache.current.Sheet(type);
            AssetSheet tableNext = cache.next.Sheet(type);
            cache.cntTotal = tableNext.size;

            foreach (Asset a in tableNext)
            {
                if (a is IFileAsset ret)
                {
                    cache.cntDone++;

                    FileInfo f = new FileInfo($"{HotfixDll.cacheRoot}/{ret.filePath}.{ret.hashCode}");
                    var fileOk = f.Exists && f.Length == ret.fileSize;
                    var  ra = tableCurrent.SelectOne<IFileAsset>(ret.id);

                    // Ignored assets were already valid under the current DB. They are marked
                    // Persist and enter neither list.
                    if (cache.ignore(ret, ra, fileOk))
                    {
                        continue;
                    }

                    // Valid files become Persist and go to rotates. Invalid files go to loads
                    // unless they are stored Remote; Remote ones are left out of both lists.
                    if (fileOk)
                    {
                        ret.storge = AssetStorge.Persist;
                        cache.rotates.Add(ret);
                    }
                    else if (ret.storge != AssetStorge.Remote)
                    {
                        cache.loads.Add(ret);
                    }
                }
            }

            cache.ok = true;
        }

        private class cache_unit
        {
            internal AssetType type;

            internal AssetDB current;
            internal AssetDB next;

            /// <summary>
            /// Starts at 1, so a unit not yet scanned still adds to the progress total.
            /// </summary>
            internal int cntTotal = 1;
            internal int cntDone;
            internal bool ok;

            /// <summary>
            /// Returns true only when all of these hold: the current DB has an asset with this id
            /// and the same hash; the current DB storage and the new asset are not both Persist;
            /// and the file on disk is valid. Only in that case does it mark the new asset Persist.
            /// For example, same hash, current DB not Persist and file valid gives true; same hash
            /// with the file missing gives false.
            /// </summary>
            internal bool ignore(IFileAsset r, IFileAsset c, bool fileOk)
            {
                if (c == null)
                {
                    return false;
                }

                if (c.hashCode != r.hashCode)
                {
                    return false;
                }

                if (current.storage == StoragePath.Persist && r.storge == AssetStorge.Persist)
                {
                    return false;
                }

                if (fileOk)
                {
                    r.storge = AssetStorge.Persist;
                    return true;
                }

                return false;
            }

            internal readonly List<IFileAsset> loads = new ();
            internal readonly List<IFileAsset> rotates = new ();
        }
    }

    internal class AppRotate_LoadAsset : AppRotateTask
    {
        private int _cntLoaded = 0;
        private int _cntError = 0;
        private int _cntTotal = 0;
        private long _totalBytes = 0;
        private long _loadedBytes = 0;

        protected override IEnumerator Run()
        {
            // An empty load list skips the bar and ends the task without an error.
            if (ctx.loadAssets.Count > 0)
            {
                load_asset();

                using (ILoginBar bar = ctx.GetLuaBar("sub_2", "Bar_AbDownloadVideo").SetKeep(false)
                           .SetVersion(ctx.to).SetPhase((int)BarPhase.kDownload))
                {
                    // _cntLoaded counts finished files, failed or not, so this loop ends once
                    // every loader reports done; failures are checked afterwards. The bar shows
                    // bytes, while progress uses file counts.
                    while (_cntLoaded < _cntTotal)
                    {
                        this.progress = (float)_cntLoaded / _cntTotal;

                        bar.SetProgress(_loadedBytes, _totalBytes);
                        yield return null;
                    }
                }

                if (_cntError > 0)
                {
                    error = true;
                    errmsg = $"some load bad ,loaded {_cntLoaded}, cnt_error:{_cntError}, cnt_total:{_cntTotal}";
                }
            }

            isDone = true;
        }

        private enum BarPhase : int
        {
            kDownload = 2
        }

        private void load_asset()
        {
            List<IFileAsset> assets = ctx.loadAssets;

            if (assets.Count == 0)
            {
                return;
            }

            _cntTotal = assets.Count;

            // Every load is started and _totalBytes is fully summed before the bar loop first
            // reads it.
            foreach (IFileAsset a in assets)
            {
                load_asset(a);
                _totalBytes += a.fileSize;
            }
        }

        private void load_asset(IFileAsset a)
        {
            var req = new Req_File(a);
            var loader = req.DirectLoader();
            // Each file loads with the pooling thread policy and RetryCount set to 3. The progress
            // callback may run off this coroutine's frame, which is why the counters use
            // Interlocked.
            loader.SetThreadPolicy(LoadThreadPolicy.Pooling);
            loader.RetryCount(3);

            loader.SetProgress((len, done) =>
            {
                // len is added as each callback reports it, so _loadedBytes is the sum of the
                // reported lengths across all files.
                Interlocked.Add(ref _loadedBytes, len);

                if (done)
                {
                    Interlocked.Increment(ref _cntLoaded);

                    if (loader.errno != 0)
                    {
                        Interlocked.Increment(ref _cntError);
                        GlobalLogger.Error($"{a.filePath} load fail, {loader.errmsg}");
                    }
                    else
                    {
                        // Only a successful file is marked Persist; a failed one keeps its
                        // previous storage.
                        a.storge = AssetStorge.Persist;
                    }
                }
            });

            loader.Load();
        }
    }

    internal class AppRotate_Final : AppRotateTask
    {
        protected override IEnumerator Run()
        {
            // Yields a frame, then collects Lua garbage and .NET garbage and waits for finalizers
            // before switching versions.
            yield return null;
            LuaManager.GC();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            final_step();
        }

        /// <summary>
        /// The order is: the in-memory current version, then the version file, then the new DB
        /// written with Persist storage and the target version, and last of all the new DB becomes
        /// AssetDB.instance.
        /// </summary>
        private void final_step()
        {
            GameHotConst.current = ctx.to;
            ctx.to.Write(HotfixDll.currentVersionFile);
            ctx.nextDB.SetStorage(StoragePath.Persist).SetVersion(ctx.to).Write();
            AssetDB.SetInstance(ctx.nextDB);
        }
    }
}
