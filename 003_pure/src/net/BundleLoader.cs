/*
 * Loads an asset bundle for a request, downloading it first when hotload is supported and the
 * asset is marked remote, then opening the file from disk. If the asset already holds a native
 * bundle, Start hands it over at once. Otherwise Start runs up to three rounds of try_load, which
 * is load_remote followed by load_local when the remote step left no error. Between rounds,
 * force_remote deletes a cached file judged corrupted and marks the asset remote again, so the
 * next round downloads it again. The shared _err field carries each step's outcome to the next
 * step.
 */
using System;
using UnityEngine;
using pure.utils.fileTools;
using pure.assetdb;
using System.Collections;
using System.IO;
using ISignal = pure.utils.debug.GlobalLogger;

namespace pure.net {

    class BundleLoader : ILoadRunner, IDisposable {
        enum load_error {
            OK = 0,
            kRemoteFail = 1,
            kFileCorrupted = 2
        }

        readonly Req_AssetBundle _req;
        readonly Asset_Bundle _asset;

        AssetBundle _bundle;
        load_error _err;

        public bool error { get; private set; }
        /// <summary>
        /// A LoadUnit stops retrying after any failed run of a fatal runner, so every retry for
        /// bundles happens inside Start.
        /// </summary>
        public bool fatal { get { return true; } }
        public long byteLoaded { get; private set; }
        public long byteTotal { get; }

        internal BundleLoader(Req_AssetBundle req) {
            _req = req;
            _asset = req.source;
            byteTotal = _req.fileSize;
        }

        IEnumerator ILoadRunner.Start() {
            if (_asset.nativeBundle) {
                _req.OnComplete(_asset.nativeBundle);
                yield break;
            }


            // Each round runs load_remote's own three attempts, so a download that keeps failing
            // is tried up to nine times: kRemoteFail leaves the storage as Remote.
            const int DOWNLAOD_RETRY = 3;
            for (int i = 0; i < DOWNLAOD_RETRY; i++) {
                var subTask = try_load();
                while (subTask.MoveNext()) yield return null;

                if (_bundle) {
                    break;
                }

                force_remote();
            }

            if (_bundle != null && _bundle) {
                _req.OnComplete(_bundle);
                yield break;
            }

            error = true;
            _req.OnError();
            Debug.LogError(string.Format("load {0} fail, err: {1}", _asset.file, _err));
        }

        IEnumerator try_load() {
            var load_remote = this.load_remote();
            while (load_remote.MoveNext()) yield return null;

            // _err starts as OK, so an asset that is not remote goes straight to the local load.
            if (_err == load_error.OK) {
                var load_local = this.load_local();
                while (load_local.MoveNext()) yield return null;
            }
        }

        void force_remote() {
            if (AssetUtils.isHotloadSupported && _err == load_error.kFileCorrupted) {
                // This path matches the one load_local builds for Persist storage, which is the
                // file URL plus "." plus the hash code.
                string localFile = string.Format("{0}/{1}.{2}", FileTools.persistentCachePath, _asset.file, _asset.hashCode);
                if (File.Exists(localFile)) {
                    File.Delete(localFile);
                }
                _asset.storge = AssetStorge.Remote;
            }
        }

        /// <summary>
        /// Linear search of every loaded bundle by name; returns null when none matches.
        /// </summary>
        static AssetBundle find_loaded(string name) {
            var ables = AssetBundle.GetAllLoadedAssetBundles();

            foreach (AssetBundle ab in ables) {
                if (ab.name == name)
                    return ab;
            }
            return null;
        }

        IEnumerator load_remote() {
            // When skipped, _err keeps its previous value, so a stale kFileCorrupted would also
            // block load_local.
            if (!AssetUtils.isHotloadSupported || _asset.storge != AssetStorge.Remote) yield break;

            const int DOWNLOAD_RETRY = 3;
            for (int i = 0; i < DOWNLOAD_RETRY; ++i) {
                // A new request is built for each attempt. A storage on the request supplies the
                // loader; without one, plain HTTP is used.
                var req = new Req_AssetFile(_asset, _asset.db);
                IRemoteFile loader = req.storage == null ?
                    new HttpAsset(req).AppendVesion() :
                    req.storage.GetAsset(req);

                var subTask = loader.Start();
                while (subTask.MoveNext()) yield return null;

                if (loader.error) {
                    _err = load_error.kRemoteFail;
                    continue;
                }

                // load_local expects the storage to be no longer Remote at this point. If it still
                // is, load_local logs an error and returns without a bundle.
                _err = load_error.OK;
                yield break;
            }
        }
        IEnumerator load_local() {
            if (_asset.storge == AssetStorge.Remote) {
                ISignal.Error("should not happend : " + _asset.file + " still remote?");
                yield break;
            }

            string url = _asset.storge == AssetStorge.Persist ?
                string.Format("{0}.{1}", _asset.fileURL, _asset.hashCode) : _asset.fileURL;

            var req = AssetBundle.LoadFromFileAsync(url);

            while (!req.isDone) {
                // The reported bytes are estimated from the async progress fraction times the
                // expected file size.
                byteLoaded = (long)(req.progress * byteTotal);
                yield return null;
            }

            _bundle = req.assetBundle;
            if (_bundle) {
                _err = load_error.OK;
                yield break;
            }

            //检查是否已经加载过了
            var extend = find_loaded(_asset.filePath);
            if (extend) {
                _bundle = extend;
                yield break;
            }

            // This error value makes force_remote delete the cached copy before the next round.
            _err = load_error.kFileCorrupted;
        }

        void IDisposable.Dispose() { }
    }
}
