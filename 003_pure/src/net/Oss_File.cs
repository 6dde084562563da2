/*
 * Wraps an Oss_FileLoader as a coroutine-driven remote file. Start begins the background download,
 * then reports bytes loaded to the request every frame until the loader's done flag is set. It
 * sends one last progress update and finishes with OnError or OnComplete, depending on the
 * loader's errno. Oss_Asset does the same for an asset request but skips the download when the
 * asset is not held remotely.
 */
using System.Collections;

using pure.utils.debug;

namespace pure.net
{
    public class Oss_Asset : IRemoteFile
    {
        /// <summary>
        /// The error state is read straight from the loader, so it only means something once the
        /// loader's done flag is set.
        /// </summary>
        public bool error => _loader.errno != 0;
        public bool fatal => false;
        public long byteLoaded =>_loader.byteLoaded;
        public long byteTotal => _loader.byteTotal;
        private readonly Req_AssetFile _request;
        private readonly Oss_FileLoader _loader = new Oss_FileLoader();

        public Oss_Asset(Req_AssetFile req, Oss_Service oss){
            _request = req;
            _loader.Set(req,oss);
        }
        
        public IEnumerator Start(){
            // An asset not held remotely is completed at once. MarkDone sets the loader's done
            // flag even though no download thread ran.
            if(_request.asset.storge != pure.assetdb.AssetStorge.Remote){
                _request.OnComplete();
                _loader.MarkDone();
                yield break;
            }
            // The starting total is the size copied from the request by Set, not a size reported
            // by the server.
            _request.OnStart(byteTotal);
            _loader.Load();
            while(!_loader.done){
                _request.OnProgress(byteLoaded, byteTotal);
                yield return null;
            }
            // This last report after the loop lets the bar reach the loader's final byte count,
            // which may have grown since the previous frame's report.
            _request.OnProgress(byteLoaded, byteTotal);

            if(error){
                _request.OnError();
            } else {
                _request.OnComplete();
            }
        }

        void System.IDisposable.Dispose()
        {
        }
    }

    
    public class Oss_File : IRemoteFile
    {
        public bool error => _loader.errno != 0;
        public bool fatal => false;
        public long byteLoaded => _loader.byteLoaded;
        public long byteTotal => _loader.byteTotal;
        private readonly Req_File _request;
        private readonly Oss_FileLoader _loader = new Oss_FileLoader();

        public Oss_File(Req_File req, Oss_Service oss){
            _request = req;
            _loader.Set(req, oss);
        }
        
        public IEnumerator Start(){
            // No storage check is made here: a Req_File is always downloaded, and FileRotate
            // inside the loader decides whether a matching local copy already exists.
            _request.OnStart(byteTotal);
            _loader.Load();
            while(!_loader.done){
                _request.OnProgress(byteLoaded, byteTotal);
                yield return null;
            }
            _request.OnProgress(byteLoaded, byteTotal);
            if(error){

                _request.OnError();
            } else {
                _request.OnComplete();
            }
        }

        void System.IDisposable.Dispose()
        {

        }
    }
}
