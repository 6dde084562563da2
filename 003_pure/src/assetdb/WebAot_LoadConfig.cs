/*
 * Fetches the JSON config from the URL in the entity's sdkInfo configURL entry, then stores it in
 * NativeManager.configInfo and hands it to RemoteAssetSite.ParseConfigInfo.
 */
using System.Collections;
using JetBrains.Annotations;
using pure.native;
using pure.net;
using UnityEngine;

namespace pure.assetdb
{
    internal class WebAot_LoadConfig : WebAotTask
    {
        static Req_Json request_config([NotNull] string url)
        {
            Req_Json req = new Req_Json()
            {
                url = url,
                method = HttpMethod.Get,
            };

            if ((req.storage = RemoteAssetSite.GetStorage()) != null)
            {
                // The storage file name is derived from the request URL through
                // RemoteAssetSite.UriToFileName.
                req.storage.SetName(RemoteAssetSite.UriToFileName(req.url));
            }

            return AssetDB.loader.Load(req, true);
        }

        internal override IEnumerator Start()
        {
            // The cast throws if the configURL value is present but is not a string.
            string url = (string)entity.sdkInfo["configURL"];
            Req_Json req = request_config(url);

            while (!req.isDone)
            {
                float total = req.totalValue;
                if (total <= 0)
                {
                    total = 100;
                }

                progress = req.currentValue / total;
                yield return null;
            }

            isDone = true;
            if (req.error)
            {
                error = true;
                errmsg = "load config fail";
                Debug.LogError(errmsg);
                // On failure the coroutine flags the error and then yields forever, so Start never
                // finishes and no later step runs.
                while (true)
                {
                    yield return null;
                }
            }

            RemoteAssetSite.ParseConfigInfo(NativeManager.configInfo = req.asset);
        }
    }
}
