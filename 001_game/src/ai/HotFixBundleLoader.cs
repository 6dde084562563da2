/*
 * Loads an asset bundle for a Req_AssetBundle through a retrying pipeline, and Replace installs it
 * as the runner the request factory creates. Start reuses a native bundle already attached to the
 * asset, or else runs up to three rounds of try_load. Each round first downloads the file when
 * hotload is supported and the asset is marked Remote, then opens it from disk asynchronously. The
 * shared _err field carries each step's outcome: an open that yields no bundle records
 * kFileCorrupted, and force_remote then deletes the cached copy and marks the asset Remote so the
 * next round downloads it again.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using pure.assetdb;
using pure.net;
using pure.utils.fileTools;
using UnityEngine;

namespace game.ai
{
    class HotFixBundleLoader : ILoadRunner
    {
        /// <summary>
        /// Outcome of the latest download or open; OK is the default value, so a fresh loader
        /// counts as successful until a step fails.
        /// </summary>
        enum load_error
        {
            OK,
            kRemoteFail,
            kFileCorrupted,
            kUnknown
        }

        private readonly Req_AssetBundle _req;
        private readonly Asset_Bundle _asset;
        private AssetBundle _bundle;
        private load_error _err;

        public bool error { get; private set; }
        public bool fatal => true;
        public long byteLoaded { get; private set; }
        public long byteTotal { get; }

        static ILoadRunner internal_replace_callback(Req_AssetBundle req)
        {
            return new HotFixBundleLoader(req);
        }

        internal static void Replace()
        {
            // From here on every Req_AssetBundle that asks runnerFactory for a runner gets a
            // HotFixBundleLoader.
            Req_AssetBundle.runnerFactory = internal_replace_callback;
        }

        internal HotFixBundleLoader(Req_AssetBundle req)
        {
            _req = req;
            _asset = req.source;
            byteTotal = _req.fileSize;
        }

        static AssetBundle find_loaded(string name)
        {
            // Compared by bundle name; used after a failed open to pick up a bundle of the same
            // name that is already in memory.
            var ab_list = AssetBundle.GetAllLoadedAssetBundles();

            foreach (var b in ab_list)
            {
                if (b.name == name)
                {
                    return b;
                }
            }

            return null;
        }

        IEnumerator ILoadRunner.Start()
        {
            if (_asset.nativeBundle)
            {
                _req.OnComplete(_asset.nativeBundle);
                yield break;
            }

            // Three rounds in all; each failed round may clear a corrupted cache before the next
            // one.
            for (var i = 0; i < 3; ++i)
            {
                var enm = try_load();

                while (enm.MoveNext())
                {
                    yield return null;
                }

                if (_bundle)
                {
                    break;
                }

                // retry and redownload
                force_remote();
            }

            // The Unity bool check also rejects a bundle object that has been destroyed.
            if (_bundle != null && _bundle)
            {
                _req.OnComplete(_bundle);
            }
            else
            {
                error = true;
                _req.OnError();
                Debug.LogError($"hotfix load {_asset.file} fail, err: {_err}");
            }
        }

        IEnumerator try_load()
        {
            var e = load_remote();

            while (e.MoveNext())
            {
                yield return null;
            }

            // The local open runs only if the download step succeeded or was skipped; after three
            // failed downloads _err stays kRemoteFail and the round ends with no bundle.
            if (_err == load_error.OK)
            {
                e = load_local();
                while (e.MoveNext())
                {
                    yield return null;
                }
            }
        }

        void force_remote()
        {
            // A plain download failure leaves storage as it is; only a file that was fetched but
            // would not open has its cached copy removed and is sent back to Remote.
            if (AssetUtils.isHotloadSupported && _err == load_error.kFileCorrupted)
            {
                var file = $"{FileTools.persistentCachePath}/{_asset.file}.{_asset.hashCode}";
                if (File.Exists(file))
                {
                    File.Delete(file);
                }

                _asset.storge = AssetStorge.Remote;
            }
        }

        IEnumerator load_remote()
        {
            if (!AssetUtils.isHotloadSupported || _asset.storge != AssetStorge.Remote)
            {
                yield break;
            }

            // Up to three download attempts; each builds a new Req_AssetFile and uses the
            // request's storage when it has one, or an HTTP asset otherwise.
            for (var i = 0; i < 3; ++i)
            {
                var req = new Req_AssetFile(_asset, _asset.db);
                IRemoteFile loader = req.storage == null ? new HttpAsset(req).AppendVesion() : req.storage.GetAsset(req);
                var enm = loader.Start();
                while (enm.MoveNext())
                {
                    yield return null;
                }

                if (loader.error)
                {
                    _err = load_error.kRemoteFail;
                    continue;
                }

                _err = load_error.OK;
                break;
            }
        }

        IEnumerator load_local()
        {
            if (_asset.storge == AssetStorge.Remote)
            {
                pure.utils.debug.GlobalLogger.Error("should not happend : " + _asset.file + " still remote?");
                yield break;
            }

            // Persisted copies are opened with the asset hash appended to the URL; other storages
            // use the URL as is.
            var file = _asset.storge == AssetStorge.Persist ? $"{_asset.fileURL}.{_asset.hashCode}" : _asset.fileURL;
            var req = AssetBundle.LoadFromFileAsync(file);
            while (!req.isDone)
            {
                // Progress runs from 0 to 1, so with byteTotal 2,000,000 and progress 0.25
                // byteLoaded reads 500,000.
                byteLoaded = (long) (req.progress * byteTotal);
                yield return null;
            }

            _bundle = req.assetBundle;
            if (_bundle)
            {
                _err = load_error.OK;
                yield break;
            }

            // Unity returns no bundle when one with the same name is already loaded, so that
            // loaded bundle is reused before the file is judged bad.
            var same = find_loaded(_asset.filePath);
            if (same)
            {
                _bundle = same;
                yield break;
            }

            var sb = new StringBuilder();
            sb.AppendLine($"fuck , {file} load fail because of nothing, {_asset.nativeBundle}");

            // A report named after the asset path is written under the hotfix cache root, its
            // folder created first, and the error is marked so force_remote clears the cache.
            var report = HotfixDll.cacheRoot + "/" + _asset.filePath + "_bad.report";
            Directory.CreateDirectory(Path.GetDirectoryName(report));
            File.WriteAllText(report, sb.ToString());
            _err = load_error.kFileCorrupted;
        }

        void IDisposable.Dispose()
        {
        }
    }
}
