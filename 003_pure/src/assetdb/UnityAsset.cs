/*
 * Wraps one Unity object taken from an asset bundle behind a shared async task, with a holder
 * count and a life level. Load and Read create at most one nested async_operation at a time; it
 * gathers the asset's related bundles, loads or reads them in a coroutine, then pulls the object
 * from the native bundle into nativeAsset. Use and Release count holders. UnloadIfNotUsed,
 * ReleaseAsset, Destory and DestroyImmediate all end in release_opt, which disposes the operation
 * and resets the count. ReleaseAsset and UnloadIfNotUsed do nothing while shouldKeepAlive is true.
 */
using System.Collections;
using System.Text;
using JetBrains.Annotations;
using pure.utils.debug;
using pure.utils.task;
using UnityEngine;

namespace pure.assetdb
{
    public abstract class UnityAsset<T> : AddressAsset, IReleasableAsset where T : Object
    {
        /// <summary>
        /// One operation shared by every Load or Read caller until release_opt disposes it, so
        /// concurrent requesters wait on the same task.
        /// </summary>
        private async_operation _opt;
        /// <summary>
        /// Raised by Use and lowered by Release. UnloadIfNotUsed frees the asset only at zero or
        /// below, and release_opt resets the count to 0.
        /// </summary>
        private int _refcount;

        public override bool available => nativeAsset;

        protected virtual bool shouldKeepAlive => false;

        [PublicAPI] public AssetLife lifeMode { get; private set; }

        protected T nativeAsset { get; private set; }

        [PublicAPI]
        protected void SetLifeMode(AssetLife value)
        {
            // The mode only rises. After a request with a higher AssetLife, a later request with a
            // lower one leaves the mode unchanged.
            if (value > lifeMode)
            {
                lifeMode = value;
            }
        }

        public IAssetTask<T> Load(AssetLife life)
        {
            SetLifeMode(life);

            // The first call picks the path: once Load has created the operation, a later Read
            // gets that same Load task back, and the reverse also holds.
            if (_opt == null)
            {
                _opt = new async_operation(this).Load();
            }

            return _opt;
        }

        public IAssetTask<T> Read(AssetLife life)
        {
            SetLifeMode(life);

            if (_opt == null)
            {
                _opt = new async_operation(this).Read();
            }

            return _opt;
        }

        public void Use()
        {
            _refcount++;
        }

        public void Release()
        {
            _refcount--;
        }

        private void release_opt()
        {
            if (_opt != null)
            {
                _opt.Dispose();
                _opt = null;
            }

            _refcount = 0;
        }

        public virtual void ReleaseAsset(AssetLife life)
        {
            // A release for a life below the asset's mode is ignored, so an asset requested at a
            // higher life survives sweeps at lower levels.
            if (life < lifeMode) return;
            if (shouldKeepAlive) return;
            release_opt();
        }

        public void UnloadIfNotUsed()
        {
            if (_refcount > 0) return;
            if (shouldKeepAlive) return;
            release_opt();
        }

        public override void Destory()
        {
            release_opt();
        }

        public void DestroyImmediate()
        {
            release_opt();
        }

        public override string ToString()
        {
            return typeof(T).Name + ": " + file;
        }

        private class async_operation : IAssetTask<T>, ICoTask
        {
            private UnityAsset<T> _asset;

            T IAssetTask<T>.asset => _asset.nativeAsset;

            public bool isDone { get; private set; }

            public bool error { get; private set; }

            public float progress { get; private set; }

            public string errmsg { get; private set; }

            private readonly BundleCollection _bundles = new BundleCollection();

            internal async_operation(UnityAsset<T> asset)
            {
                _asset = asset;
            }

            /// <summary>
            /// Lists each bundle in the dependency set that is not available, to show which bundle
            /// broke the asset load.
            /// </summary>
            private void report_error()
            {
                StringBuilder info = new StringBuilder();
                info.AppendLine($"fuck load {_asset.id} fail, because: ");
                foreach (Asset_Bundle item in _bundles)
                {
                    if (!item.available)
                    {
                        info.AppendLine($"\t -load ab {item.file} fail");
                    }
                }

                UnityEngine.Debug.LogError(info);
            }

            /// <summary>
            /// The set is unlocked before it is refilled from FindRelativeBundleData and locked
            /// again afterwards. Dispose ends with Unlock.
            /// </summary>
            private void prepare_load()
            {
                _bundles.Unlock();
                _asset.FindRelativeBundleData(_bundles);
                _bundles.Lock();
            }

            CoroutineTask read_task()
            {
                // In WebHttp read mode, Read uses the asynchronous load path; every other mode
                // uses the synchronous LoadAsset read.
                if (AssetDB.readMode == AssetReadMode.WebHttp)
                {
                    return CoroutineTask.StartCoroutine(load_process());
                }
                else
                {
                    return CoroutineTask.StartCoroutine(read_process());
                }
            }

            private IEnumerator load_process()
            {
                // The loading_lock is held while the coroutine runs. stop_coroutine also calls
                // Asset.RemoveLoading when it cancels.
                using (var _ = new Asset.loading_lock(_asset))
                {
                    // If a native asset is already set, the task completes at once without
                    // touching any bundle.
                    if (_asset.nativeAsset)
                    {
                        isDone = true;
                        yield break;
                    }

                    prepare_load();

                    var loader = _bundles.Load();

                    while (!loader.isDone)
                    {
                        // Progress follows only the bundle loader; the LoadAssetAsync step adds
                        // nothing to it.
                        this.progress = loader.progress;
                        yield return null;
                    }

                    // A bundle failure ends the task with the bundle loader's message and leaves
                    // nativeAsset unset.
                    if (loader.error)
                    {
                        this.error = true;
                        this.isDone = true;
                        this.errmsg = loader.errmsg;
                        yield break;
                    }

                    var req = _asset.GetNativeBundle().LoadAssetAsync<T>(_asset.file);

                    while (!req.isDone)
                    {
                        yield return null;
                    }

                    isDone = true;
                    // Clearing _coroutine here means a later Dispose neither cancels nor calls
                    // RemoveLoading for a finished load.
                    _coroutine = null;

                    T asset = (T)req.asset;
                    if (!asset)
                    {
                        report_error();
                        this.error = true;
                    }
                    else
                    {
                        _asset.nativeAsset = asset;
                    }
                }
            }

            private IEnumerator read_process()
            {
                using (var _ = new Asset.loading_lock(_asset))
                {
                    if (_asset.nativeAsset)
                    {
                        isDone = true;
                        yield break;
                    }

                    prepare_load();

                    var task = _bundles.Read();

                    while (!task.isDone)
                    {
                        this.progress = task.progress;
                        yield return null;
                    }

                    if (task.error)
                    {
                        this.error = true;
                        this.isDone = true;
                        this.errmsg = task.errmsg;
                        yield break;
                    }

                    // isDone is set before the asset is fetched, but LoadAsset is synchronous, so
                    // nativeAsset is in place before this step yields.
                    this.isDone = true;

                    var bundle = _asset.GetNativeBundle();

                    T t = null;

                    // A null native bundle leaves t null and is reported as a failure, the same
                    // way as a missing asset.
                    if (bundle)
                    {
                        t = bundle.LoadAsset<T>(_asset.file);
                    }

                    if (!t)
                    {
                        report_error();
                        this.error = true;
                        yield break;
                    }

                    _asset.nativeAsset = t;
                }
            }

            private CoroutineTask _coroutine;

            internal async_operation Read()
            {
                // Only the first call starts a coroutine; repeated calls return the operation that
                // is already running.
                if (_coroutine == null)
                {
                    _coroutine = read_task();
                }

                return this;
            }

            internal async_operation Load()
            {
                if (_coroutine == null)
                {
                    _coroutine = CoroutineTask.StartCoroutine(load_process());
                }

                return this;
            }

            private void stop_coroutine()
            {
                if (_coroutine != null)
                {
                    _coroutine.Cancel();
                    _coroutine = null;
                    Asset.RemoveLoading(_asset);
                }
            }

            /// <summary>
            /// Cancels a coroutine that is still running and unlocks the bundle set.
            /// </summary>
            public void Dispose()
            {
                stop_coroutine();
                _bundles.Unlock();
            }
        }
    }
}
