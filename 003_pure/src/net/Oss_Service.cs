/*
 * Holds OSS connection settings parsed from JSON and turns them into a storage service that
 * chooses loaders per request. TryParse accepts the settings when all four connection strings are
 * present or byUrl is nonzero, and GetService wraps them in a new Oss_Service. Requests name the
 * object with SetName before use. Each factory method then returns an HTTP-based loader when byUrl
 * is nonzero, or an OSS loader that reads the credentials and object name from this service.
 */
using Aliyun.OSS;


namespace pure.net
{
    public class Oss_Setting: IStorageServiceConfig
    {
        public string endpoint;
        public string bucketName;
        public string accessKeyId;
        public string accessKeySecret;

        /// <summary>
        /// A nonzero value selects plain HTTP loading, and in that mode the connection strings may
        /// be empty.
        /// </summary>
        public int byUrl;

        public static Oss_Setting TryParse(pure.utils.json.JsonNode oss){
            if(oss == null){
                return null;
            }
            var s = new Oss_Setting{
                accessKeyId = (string)oss["accessKeyId"],
                accessKeySecret = (string)oss["accessKeySecret"],
                bucketName = (string)oss["bucketName"],
                endpoint = (string)oss["endpoint"],
                byUrl = (int)oss["byUrl"],
            };
            // The checks run in order, and the first missing value is the one logged. For example,
            // with byUrl 0 and both accessKeyId and endpoint empty, only the accessKeyId error
            // appears.
            if(string.IsNullOrEmpty(s.accessKeyId) && s.byUrl == 0){
                pure.utils.debug.GlobalLogger.Error("oss.accessKeyId is null");
                return null;
            }
            if(string.IsNullOrEmpty(s.accessKeySecret) && s.byUrl == 0){
                pure.utils.debug.GlobalLogger.Error("oss.accessKeySecret is null");
                return null;
            }
            if(string.IsNullOrEmpty(s.bucketName) && s.byUrl == 0){
                pure.utils.debug.GlobalLogger.Error("oss.bucketName is null");
                return null;
            }
            if(string.IsNullOrEmpty(s.endpoint) && s.byUrl == 0){
                pure.utils.debug.GlobalLogger.Error("oss.endpoint is null");
                return null;
            }
            return s;
        }

        /// <summary>
        /// Each call creates a new service, so an object name set on one service does not affect
        /// others built from the same settings.
        /// </summary>
        public IStorageService GetService(){
            return new Oss_Service(this);
        }
    }

    public class Oss_Service : IStorageService
    {
        /// <summary>
        /// Set through SetName by the request that owns this service, and read by the OSS loaders
        /// as the object key.
        /// </summary>
        public string objectName;
        public int version;

        public int byUrl => _set.byUrl;
        public string endpoint => _set.endpoint;
        public string bucketName => _set.bucketName;
        public string accessKeyId => _set.accessKeyId;
        public string accessKeySecret => _set.accessKeySecret;

        private readonly Oss_Setting _set;

        internal Oss_Service(Oss_Setting s){
            _set = s;
        }

        IRemoteMemoryLoader IStorageService.GetLoader(Request req){
            // The same byUrl test picks between HTTP and OSS in each factory method below, so one
            // setting switches every kind of load.
            if(byUrl != 0){
                return new Http_MemoryLoader(req);
            }
            return new Oss_MemoryLoader(req, this);
        }

        IRemoteFile IStorageService.GetFile(Req_File req){
            if(byUrl != 0){
                return new HttpFile(req);
            }
            return new Oss_File(req, this);
        }

        IRemoteFile IStorageService.GetAsset(Req_AssetFile req){
            if(byUrl != 0){
                return new HttpAsset(req);
            }
            return new Oss_Asset(req, this);
        }

        IRemoteFileLoader IStorageService.GetFileLoader(Req_File req){
            if(byUrl != 0){
                return new Http_FileLoader().Set(req);
            }
            return new Oss_FileLoader().Set(req,this);
        }

        /// <summary>
        /// Returns this so calls chain, as in SetVersion(v).SetName(name).
        /// </summary>
        IStorageService IStorageService.SetName(string val){
            objectName = val;
            return this;
        }
        IStorageService IStorageService.SetVersion(long v){
            return this;
        }

        /// <summary>
        /// The unique id is the object name, so it is null until SetName is called.
        /// </summary>
        string IStorageService.GetUniqueId(){
            return objectName;
        }
    }
}
