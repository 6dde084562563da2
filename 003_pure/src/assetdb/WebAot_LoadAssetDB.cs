/*
 * Downloads the bundle.ver index from the directory of the entity's version, decodes it into a new
 * AssetDB, and installs that as the global instance.
 */
using System.Collections;
using pure.net;

namespace pure.assetdb
{
    class WebAot_LoadAssetDB : WebAotTask
    {
        internal override IEnumerator Start()
        {
            string file = entity.version.directory + "/bundle.ver";

            var req = new Req_Bytes()
            {
                url = RemoteAssetSite.ResourceRoot + "/" + file,
                mode = LoadMode.LoadCache,
                fileSize = 1000L,
            };

            // The storage is keyed with the entity's version number and with the object name of
            // the file.
            if ((req.storage = RemoteAssetSite.GetStorage()) != null)
            {
                req.storage
                    .SetVersion(entity.version.version)
                    .SetName(RemoteAssetSite.ObjectName(file));
            }

            req = AssetDB.loader.Load(req, true);

            // Progress uses the same fallback as the other loaders: an unknown total counts as
            // 100.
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
                errmsg = "remote bundle.ver download error";
                error = true;
                yield break;
            }

            // The global instance is replaced only after a successful download; on error the
            // previous AssetDB stays installed.
            var db = new AssetDB();
            db.SetVersion(entity.version);
            new AssetDBDecoder(db).Decode(req.asset);
            AssetDB.SetInstance(db);
        }
    }
}
