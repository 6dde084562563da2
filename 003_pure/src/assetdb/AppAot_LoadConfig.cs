/*
 * Fetches the remote config JSON from the configURL that AppAot_Sdk stored in sdkInfo, so it has
 * to run after that task. On success the JSON goes into NativeManager.configInfo and is passed to
 * RemoteAssetSite.ParseConfigInfo. On failure the error is logged and the coroutine never ends,
 * which halts startup.
 */
using System.Collections;
using pure.native;
using pure.net;

namespace pure.assetdb
{
    internal class AppAot_LoadConfig : AppAotTask
    {
        private static Req_Json request_config(string url)
        {
            var req = new Req_Json
            {
                url = url,
                method = HttpMethod.Get
            };
            if ((req.storage = RemoteAssetSite.GetStorage()) != null)
                req.storage.SetName(RemoteAssetSite.UriToFileName(req.url));
            return AssetDB.loader.Load(req, true);
        }

        internal override IEnumerator Start()
        {
            var configURL = (string)entity.sdkInfo["configURL"];
            var req = request_config(configURL);

            while (!req.isDone)
            {
                var total = req.totalValue;
                // A non-positive total is replaced by 100 to keep progress finite.
                if (total <= 0) total = 100.0f;
                progress = req.currentValue / total;
                yield return null;
            }

            isDone = true;

            if (req.error)
            {
                error = true;
                errmsg = "load config fail";
                UnityEngine.Debug.LogError(errmsg);
                while (true) yield return null;
            }


            RemoteAssetSite.ParseConfigInfo(NativeManager.configInfo = req.asset);
        }
    }
}
