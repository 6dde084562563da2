/*
 * Downloads bundle.ver from the remote version's directory under RemoteAssetSite.ResourceRoot. It
 * decodes the file into a separate AssetDB that keeps only the Hotfix sheet, which becomes
 * entity.remoteDB for AppAot_LoadAssembly.
 */
using System.Collections;
using pure.net;

namespace pure.assetdb
{
    internal class AppAot_LoadAssetDB:AppAotTask
    {
        private AssetDB _remote;

        internal override  IEnumerator Start()
        {
            //下载 
            var bundleVerName = entity.remoteVer.directory + "/bundle.ver";
            var req = new Req_Bytes
            {
                url = RemoteAssetSite.ResourceRoot + "/" + bundleVerName,
                fileSize = 1000,
                mode = LoadMode.LoadCache
            };
            // Storage is optional. When present, it is tagged with the remote version and with an
            // object name built from the same relative path.
            if ((req.storage = RemoteAssetSite.GetStorage()) != null)
                req.storage.SetVersion(entity.remoteVer.version)
                   .SetName(RemoteAssetSite.ObjectName(bundleVerName));
            

            req = AssetDB.loader.Load(req, true);

            while (!req.isDone)
            {
                var total = req.totalValue;
                // A non-positive total falls back to 100 so the division stays finite.
                if (total <= 0f) total = 100.0f;
                progress = req.currentValue / total;
                yield return null;
            }

            isDone = true;

            if (req.error)
            {
                errmsg = "remote bundle.ver download error";
                error = true;
                yield break;
            }

            _remote = new AssetDB();
            var sheetRetain = new[] { AssetType.Hotfix };
            new AssetDBDecoder(_remote, sheetRetain).Decode(req.asset);
            entity.remoteDB = _remote;
        }
    }
}
