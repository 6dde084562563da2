/*
 * A download request for a file saved under a hash-suffixed name. It is built either from an
 * explicit path and hash, or from a file asset, which gives the cache path, the remote URL and,
 * when configured, a storage service named after the object. CreateRunner and DirectLoader use the
 * storage service's loaders when there is one and plain HTTP otherwise. OnComplete and OnError set
 * the done state and notify listeners.
 */
using UnityEngine.Networking;
using pure.utils.debug;
using pure.utils.mathTools;
using HashCode = pure.utils.mathTools.HashCode;
using pure.assetdb;
using System;
using pure.utils.task;



namespace pure.net
{
    public class Req_File : Request
    {
        public HashCode fileHashCode { get; }
        public readonly string saveFile;
        
        private Action<Req_File, LoadResult> _events;

        public Req_File(string file, HashCode hash)
        {
            saveFile = file;
            fileHashCode = hash;
            // For example, "cache/ui/main.ab12" with hash ab12 passes, while a path without the
            // ".<hash>" suffix throws.
            if(!saveFile.EndsWith(string.Format(".{0}", hash))){
                throw new Exception(file+" not end with hash");
            }
        }

        public Req_File(IFileAsset a)
        {
            // For example, filePath "ui/main" with hash "ab12" gives saveFile cacheRoot +
            // "/ui/main.ab12" and url ResourceRoot + "/ui/main.ab12".
            string fs = string.Format("{0}.{1}", a.filePath,a.hashCode);
             //本地存储
            string sfile = HotfixDll.cacheRoot+"/"+ fs;
            saveFile = sfile;

                //服务器端存储
            url = RemoteAssetSite.ResourceRoot +"/"+ fs;
            fileSize = a.fileSize;
            fileHashCode = a.hashCode;

            storage = RemoteAssetSite.GetStorage();
            storage?.SetVersion(a.version).SetName(RemoteAssetSite.ObjectName(fs));
        }

        /// <summary>
        /// Returns the bare file loader rather than a coroutine runner, so the caller drives it
        /// through Load and polls done.
        /// </summary>
        public IRemoteFileLoader DirectLoader(){
            if(storage != null){
                return storage.GetFileLoader(this);
            }
            return new Http_FileLoader().Set(this);
        }

        public void AddListener(Action<Req_File,LoadResult> act)
        {
            // Removing before adding means the same listener registered twice is invoked once.
            _events -= act;
            _events += act;
        }

        public void OnComplete()
        {
            // Listeners run before isDone is set here, whereas OnError sets isDone first.
            _events?.Invoke(this, LoadResult.OK);
            isDone = true;
        }

        public override void OnError()
        {
            isDone = true;
            error = true;
            _events?.Invoke(this, LoadResult.Error);
        }

        public override ILoadRunner CreateRunner(){
            if(storage == null){
                return new HttpFile(this).AppendVesion();
            } else {
                return storage.GetFile(this);
            }
        }

        public override void Dispose()
        {
            _events = null;
            base.Dispose();
        }
    }

}
