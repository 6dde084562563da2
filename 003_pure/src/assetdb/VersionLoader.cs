/*
 * Downloads version.ver from the remote resource root as bytes, reporting progress while the
 * request runs, then parses the bytes into a VersionData exposed through version.
 */
using System.Collections;
using pure.net;
using pure.utils.task;

namespace pure.assetdb
{
    public class VersionLoader : ICoTask
    {
        public float progress { get; private set; }

        public bool isDone { get; private set; }

        public bool error { get; private set; }

        public string errmsg { get; private set; }

        private VersionData _version;
        public VersionData version => _version;

        public IEnumerator Load()
        {
            var req = new Req_Bytes()
            {
                url = RemoteAssetSite.ResourceRoot + "/version.ver"
            };

            // When a storage is available, it is named after the remote object of version.ver.
            if ((req.storage = RemoteAssetSite.GetStorage()) != null)
            {
                req.storage.SetName(RemoteAssetSite.ObjectName("version.ver"));
            }

            AssetDB.loader.Load<Req_Bytes>(req, true);

            while (!req.isDone)
            {
                float totalValue = req.totalValue;
                // A non-positive total is replaced by 100 so progress stays a fraction. For
                // example, 30 units received with an unknown total gives 0.3.
                if (totalValue <= 0)
                {
                    totalValue = 100;
                }

                progress = req.currentValue / totalValue;
                yield return null;
            }

            // isDone is set before the error check, so callers must also check error; on failure,
            // version stays null.
            isDone = true;
            if (req.error)
            {
                error = true;
                errmsg = "url " + req.url + " is Invalid";
                yield break;
            }

            _version = new VersionData();
            _version.Read(req.asset);
        }
    }
}
