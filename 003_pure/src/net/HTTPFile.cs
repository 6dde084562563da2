/*
 * Downloads a plain file request through an Http_FileLoader on a worker thread. Start polls the
 * loader each frame, forwards progress to the request, and ends with OnComplete or OnError.
 */
using UnityEngine;
using static pure.utils.debug.GlobalLogger;
using System.Collections;

namespace pure.net {
    public class HttpFile : IRemoteFile {
        readonly Req_File _request;
        readonly Http_FileLoader _loader = new Http_FileLoader();

        public bool fatal { get { return false; } }
        public bool error { get { return _loader.errno != 0; } }

        public long byteLoaded { get { return _loader.byteLoaded; } }
        public long byteTotal { get { return _loader.byteTotal; } }


        public HttpFile(Req_File req) {
            _request = req;
            _loader.Set(req);
        }

        /// <summary>
        /// Returns the same instance unchanged, which allows chaining at construction.
        /// </summary>
        public HttpFile AppendVesion() {
            return this;
        }

        public IEnumerator Start() {
            _request.OnStart(_loader.byteTotal);
            _loader.Load();
            while (!_loader.done) {
                _request.OnProgress(_loader.byteLoaded, _loader.byteTotal);
                yield return null;
            }

            // One final progress report after the loader finishes, so the request sees the last
            // byte count.
            _request.OnProgress(_loader.byteLoaded, _loader.byteTotal);
            if (error) {
                _request.OnError();
                Error(_loader.errmsg);
            } else {
                _request.OnComplete();
            }
        }
        public void Dispose() { }
    }
}
