/*
 * Loads the JSON config from the SDK's configURL unless NativeManager.configInfo is already set.
 * It reports progress while the request runs and stores the result both in result and in
 * configInfo.
 */
using System.Collections;
using pure.assetdb;
using pure.native;
using pure.net;
using pure.utils.json;

namespace game.entry {
    // 加载线上配置
    internal class Loader_RemoteConfig : GameTask {
        public JsonNode result { get; private set; }

        private static Req_Json load_config(string url) {
            Req_Json req = new Req_Json() {url = url, method = HttpMethod.Get};
            // When the remote site provides a storage, the request is given a file name derived
            // from the URL.
            if((req.storage = RemoteAssetSite.GetStorage()) != null)
                req.storage.SetName(RemoteAssetSite.UriToFileName(req.url));
            return AssetDB.loader.Load(req);
        }

        protected override IEnumerator Run() {
            if(NativeManager.configInfo != null) {
                result = NativeManager.configInfo;
                isDone = true;
                yield break;
            }

            string url = (string)NativeManager.sdkInfo["configURL"];
            Req_Json req = load_config(url);
            while(!req.isDone) {
                float tot = req.totalValue;
                // A total of 0 or less is treated as 100, so 40 loaded with no known total reports
                // 0.4.
                if(tot <= 0)
                    tot = 100;
                progress = req.currentValue / tot;
                yield return null;
            }

            isDone = true;
            if(req.error) {
                error = true;
                errmsg = "load config fail";
            }
            else {
                NativeManager.configInfo = req.asset;
                result = req.asset;
            }
        }
    }
}
