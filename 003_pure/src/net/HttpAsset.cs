/*
 * Downloads an asset file for a request through an Http_FileLoader. Start skips the network
 * entirely when the asset is not stored remotely. Otherwise it polls the loader each frame,
 * forwards progress, and then completes or fails the request.
 */
using pure.assetdb;
using UnityEngine;
using D_HW = pure.utils.debug.GlobalLogger;

using System;
using System.Collections;
namespace pure.net {
    public class HttpAsset : IRemoteFile {
        readonly Req_AssetFile _request;
        readonly Http_FileLoader _loader = new Http_FileLoader();

        public bool fatal { get { return false; } }
        public bool error { get { return _loader.errno != 0; } }
        public long byteLoaded { get { return _loader.byteLoaded; } }
        public long byteTotal { get { return _loader.byteTotal; } }

        public HttpAsset(Req_AssetFile req) {
            _request = req;
            _loader.Set(req);
        }

        public HttpAsset AppendVesion() {
            return this;
        }

        public IEnumerator Start() {
            // Such an asset counts as complete at once. MarkDone sets the loader's done flag so
            // anything polling it stops waiting, while errno stays 0 and error stays false.
            if (_request.asset.storge != AssetStorge.Remote) {
                _request.OnComplete();
                _loader.MarkDone();
                yield break;
            }

            // The expected size comes from the asset's file size, copied in by Set.
            _request.OnStart(_loader.byteTotal);
            _loader.Load();
            while (!_loader.done) {
                _request.OnProgress(_loader.byteLoaded, _loader.byteTotal);
                yield return null;
            }

            _request.OnProgress(_loader.byteLoaded, _loader.byteTotal);
            if (error) {
                _request.OnError();
                D_HW.Error(_loader.errmsg);
            } else {
                _request.OnComplete();
            }
        }
        void IDisposable.Dispose() { }
    }
}
