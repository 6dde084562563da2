/*
 * Defines the request types the loader runs. Request holds the URL, method, form, storage service
 * and progress fields, and each subclass chooses a loader through CreateRunner. Runners report
 * back through OnStart, OnProgress, and OnComplete or OnError. Request<T,TReq> adds a typed asset
 * and a callback that fires once per subscriber, and RequestHttp chooses between a factory, a
 * storage service, WebGL loaders and plain HTTP. Req_Json, Req_String and Req_Bytes convert what
 * the memory loader returns.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using pure.assetdb;
using pure.utils.debug;
using pure.utils.json;
using pure.utils.task;
using JetBrains.Annotations;



namespace pure.net
{
    public class Req_AssetBundle : Request<AssetBundle, Req_AssetBundle>
    {
        /// <summary>
        /// When this factory is set, it overrides the built-in choice for every bundle request.
        /// </summary>
        public static RunnerCreateCallBack runnerFactory;

        public Asset_Bundle source;

        public delegate ILoadRunner RunnerCreateCallBack(Req_AssetBundle req);

        public void OnComplete(AssetBundle bundle){
            asset = bundle;
            OnComplete();
        }

        public override ILoadRunner CreateRunner()
        {
            if(runnerFactory!=null){
                return runnerFactory.Invoke(this);
            }
            // WebHttp read mode uses the web bundle loader, and any other mode uses the regular
            // one.
            if(AssetDB.readMode == AssetReadMode.WebHttp){
                return new Web_BundleLoader(this);
            } else {
                return new BundleLoader(this);
            }
        }
    }

    public class Req_AssetFile : Request
    {
        public IFileAsset asset { get; }
        private Action<Req_AssetFile, LoadResult> _events;
        private readonly AssetDB _db;

        public Req_AssetFile(IFileAsset a, AssetDB db)
        {
            asset = a;
            _db = db;
            string fs = string.Format("{0}.{1}", a.filePath,a.hashCode);
            url = RemoteAssetSite.ResourceRoot +"/"+ fs;
            fileSize = a.fileSize;

            storage =RemoteAssetSite.GetStorage();
            // SetVersion and SetName chain on the service from GetStorage. With no storage
            // configured both are skipped, and CreateRunner falls back to HTTP.
            storage?.SetVersion(a.version).SetName(RemoteAssetSite.ObjectName(fs));
        }

        public void AddListener(Action<Req_AssetFile,LoadResult> act)
        {
            _events -= act;
            _events += act;
        }

        public void OnComplete()
        {
            // The asset is recorded as persisted and counted on the database before listeners run.
            asset.storge = AssetStorge.Persist;
            _db.streamLoaded ++;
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
                return new HttpAsset(this).AppendVesion();
            }
            return storage.GetAsset(this);
        }
    }

    public class Req_Bytes : RequestHttp<byte[], Req_Bytes>
    {
        public override void OnComplete(IRemoteMemoryLoader loader)
        {
            asset = loader.data;
            OnComplete();
        }

        public static Req_Bytes From(IFileAsset a){
            string fs = string.Format("{0}.{1}", a.filePath, a.hashCode);
            // LoadCache mode makes make_webgl pick the caching loader under WebHttp.
            var req = new Req_Bytes{url= RemoteAssetSite.ResourceRoot +"/"+ fs,
                mode = LoadMode.LoadCache,
                storage = RemoteAssetSite.GetStorage(),
            };
            req.storage?.SetVersion(a.version).SetName(RemoteAssetSite.ObjectName(fs));
            return req;
        }
    }

    public abstract class Request : IProgressable
    {
        public string url;
        public HttpMethod method;
        public LoadMode mode;
        public object form;
        public FormType formType;
        public IStorageService storage;

        public long fileSize;

        public int priority;
        /// <summary>
        /// This is the key RequestPool indexes by and ShareRequest compares, and it returns the
        /// URL.
        /// </summary>
        public string uniqueId {
            get {
                storage?.GetUniqueId();
                return url;
            }
        }
 
        [PublicAPI]
        public string description { get; set; }
        public float currentValue { get; private set; }
        public float totalValue { get; private set; }
        public bool isDone { get; protected set; }
        public bool error { get; protected set; }

        public IProgressBar progressBar {get;set;}

        /// <summary>
        /// Two requests share one download when they are the same object, or when neither is a POST
        /// and their uniqueId values match.
        /// </summary>
        public bool ShareRequest(Request rhs){
            if(rhs==this){ return true; }
            if(method == HttpMethod.Post || rhs.method == HttpMethod.Post){return false;}
            return uniqueId == rhs.uniqueId;
        }

        /// <summary>
        /// The total is stored before the bar is told, so the bar sees the size on its first read.
        /// </summary>
        public void OnStart(float val){
            totalValue = val;
            progressBar?.Start(this);
        }

        public void OnProgress(float loaded, float total){
            currentValue = loaded;
            totalValue = total;
            progressBar?.Update();
        }

        public abstract ILoadRunner CreateRunner();
        public abstract void OnError();

        public virtual void Dispose(){
            if(progressBar!=null){
                progressBar.Remove(this);
                progressBar = null;
            }
        }
    }

    public abstract class Request<T,TReq> : Request
        where T : class
        where TReq : Request<T, TReq>
    {
        public delegate void DownloadCallback(TReq req);
        private DownloadCallback _callback;

        public event DownloadCallback events{
            // The handler is removed before it is added, so subscribing the same delegate twice
            // still fires it once.
            add { _callback -= value; _callback +=value;}
            remove {  _callback -= value;}
        }
    
        public T asset { get; protected set; }
        public LoadResult result { get; private set; }

        public override void OnError()
        {
            error = true;
            isDone = true;
            result = LoadResult.Error;
            // The cast holds because each subclass here passes itself as TReq.
            _callback?.Invoke((TReq)this);
        }
        protected void OnComplete()
        {
            isDone = true;
            result = LoadResult.OK;
            _callback?.Invoke((TReq)this);
        }
        public override void Dispose(){
            // Callbacks are cleared before the base class detaches from the bar, so no callback
            // fires on a disposed request.
            _callback = null;
            base.Dispose();
        }
    }

    public abstract class RequestHttp<T,TReq> : Request<T,TReq>, IRemoteRequest
     where T : class
     where TReq : RequestHttp<T,TReq>
    {

        public delegate ILoadRunner RunnerCreateCallback(TReq req);

        /// <summary>
        /// This field is static per closed generic type, so a factory set for Req_Json does not
        /// apply to Req_String.
        /// </summary>
        public static RunnerCreateCallback runnerFactor;

        public abstract void OnComplete(IRemoteMemoryLoader loader);

        /// <summary>
        /// The order of precedence is factory, then storage service, then WebGL loaders, then the
        /// HTTP memory loader.
        /// </summary>
        public override ILoadRunner CreateRunner()
        {
             if(runnerFactor != null){
                 return runnerFactor(this as TReq);
             }
             if(storage != null){
                 return storage.GetLoader(this);
             }
            if(AssetDB.readMode == AssetReadMode.WebHttp){
                return make_webgl();
            }
            return new Http_MemoryLoader(this);
        }

        ILoadRunner make_webgl(){
            if(mode == LoadMode.LoadCache){
                return new Web_MemoryCacheLoader(this);
            } else {
                return new Web_MemoryLoader(this);
            }
        }
    }

    public class Req_Json : RequestHttp<JsonNode, Req_Json>{
        public override void OnComplete(IRemoteMemoryLoader loader)
        {
            // Empty text throws, and a parse failure is logged with the URL and rethrown. Either
            // way asset is not set and OnComplete is not reached.
            var json = parse(loader.text);
            asset = json;
            OnComplete();
        }

        private JsonNode parse(string str){
            if(string.IsNullOrEmpty(str)){
                throw new Exception(url +" response is null");
            }

            try {
                return Json.Parse(str);
            } catch (Exception){
                Debug.LogError(url +" parse json error");
                throw;
            }
        }
    }

    public class Req_String : RequestHttp<string, Req_String>
    {
        public override void OnComplete(IRemoteMemoryLoader loader)
        {
            asset = loader.text;
            OnComplete();
        }
    }
}
