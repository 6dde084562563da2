/*
 * Keeps the process-wide remote asset settings: the storage config and the site, platform and
 * resource root URLs. ParseConfigInfo reads the storage settings through storageConfigRetriever
 * and derives the root URLs, while ParseSkdInfo reads the storage part only on its first call.
 * GetStorage builds a fresh service from the last config read, or returns null when there is none.
 * Request constructors use that null to choose between storage and plain HTTP.
 */
using System;
using pure.utils.json;
using pure.utils.debug;
using UnityEngine.Networking;
using pure.utils.task;
using pure.assetdb;


namespace pure.net
{
    public static class RemoteAssetSite
    {
        /// <summary>
        /// This is a replaceable parser. The default looks for an "oss" key and yields null when it
        /// is absent.
        /// </summary>
        public static ParseStorgeConfigCallback storageConfigRetriever
            = new ParseStorgeConfigCallback(LocalRetriever);

        private static IStorageServiceConfig s_storage_config;
        public static string SiteRoot{ get; private set;}
        public static string PlatformRoot{ get; private set;}
        public static string ResourceRoot{ get; private set;}
        private static bool sdk_parsed;

        private const string RESOURCE_KEY = "ResourceURL";
        private const string REMOTE_KEY = "RemoteURL";
        private const string HOT_ASSET = "HotAsset";
        
        public static string UriToFileName(this string uri){
            int iLastSpliter = uri.LastIndexOf('/');
            if(iLastSpliter!= -1){
                int istart = iLastSpliter+1;
                uri = uri.Substring(istart, uri.Length-istart);
            }
            iLastSpliter = uri.IndexOf('?');
            if (iLastSpliter > 0) {
                uri = uri.Substring(0, iLastSpliter);
            }
            return uri;
        }

        /// <summary>
        /// For example, "ui/main.ab12" becomes "win64/res/ui/main.ab12", which mirrors the
        /// ResourceRoot layout under the site root.
        /// </summary>
        public static string ObjectName(this string file){
            return "Win64".ToLowerInvariant() + "/res/" + file;
        }

        public static IStorageService GetStorage(){
            if(s_storage_config == null){
                return null;
            }
            return s_storage_config.GetService();
        }

        private static void read_service(JsonNode jo)
        {
           // A null retriever or a failed parse leaves the config null, so GetStorage returns null
           // and requests fall back to HTTP.
           s_storage_config = storageConfigRetriever?.Invoke(jo);
        }

        public static void  ParseSkdInfo(JsonNode jo){
            if(!sdk_parsed){
                sdk_parsed = true;
                read_service(jo);
            }

        }

        private static IStorageServiceConfig LocalRetriever(JsonNode n){
            if(!n.ContainsKey("oss")){
                return null;
            }
            return Oss_Setting.TryParse(n["oss"]);
        }

        public static void ParseConfigInfo(JsonNode jo)
        {
            // This runs on every call and replaces any config read earlier, including one set
            // through ParseSkdInfo.
            read_service(jo);
            if(jo.ContainsKey(HOT_ASSET)){
                AssetUtils.isHotloadSupported = ((string) jo[HOT_ASSET]).ToLower() == "true";
            }
            if(jo.ContainsKey(RESOURCE_KEY)){
                SiteRoot = (string) jo[RESOURCE_KEY];
            } else if (jo.ContainsKey(REMOTE_KEY)){
                SiteRoot = (string) jo[REMOTE_KEY];
            } else {
                // When the key is missing, the roots keep their previous values.
                GlobalLogger.Error(RESOURCE_KEY+" lost");
                return;
            }

            if (SiteRoot.EndsWith("/")){
                SiteRoot = SiteRoot.Substring(0, SiteRoot.Length-1);
            }
            PlatformRoot = SiteRoot +"/" + "Win64".ToLowerInvariant();
            ResourceRoot = PlatformRoot + "/res";
        }
    }

}
